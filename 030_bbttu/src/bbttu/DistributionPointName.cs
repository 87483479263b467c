/*
 * Holds one of two forms of a distribution point name, a full name collection or a relative name,
 * and reads or writes it through the dghzq interface. During decoding uwbbg picks the form from
 * the tag and stores it in current; later imspx, jadec and puphh calls are forwarded to that
 * object, so they depend on uwbbg having run first. Url and DirectoryName read only the full name
 * form and return null when it is absent or empty.
 */
namespace bbttu
{
    internal class DistributionPointName : dghzq
    {
        private AlternativeNameCollection fullName;
        private vkcao relativeName;

        public string Url
        {
            get
            {
                if (fullName == null)
                {
                    return null;
                }
                // Only the first matching entry is returned; any later ones are ignored.
                string[] urls = fullName.dqtva(jkigh.yuuoc);
                if (urls.Length == 0)
                {
                    return null;
                }
                return urls[0];
            }
            set
            {
                // Clearing relativeName leaves the object in the full name form alone.
                this.relativeName = null;
                this.fullName = new AlternativeNameCollection();
                fullName.qcjct(value, jkigh.yuuoc);
            }
        }

        internal Rebex.Security.Certificates.DistinguishedName DirectoryName
        {
            get
            {
                if (fullName == null)
                {
                    return null;
                }
                Rebex.Security.Certificates.DistinguishedName[] names = fullName.owlrt();
                if (names.Length == 0)
                {
                    return null;
                }
                return names[0];
            }
        }

        dghzq dghzq.imspx(txldd p0, bool p1, int p2)
        {
            return this.current.imspx(p0, p1, p2);
        }

        void dghzq.jadec(byte[] p0, int p1, int p2)
        {
            this.current.jadec(p0, p1, p2);
        }

        void dghzq.puphh()
        {
            this.current.puphh();
        }

        void dghzq.pujiw(DerEncoder p0)
        {
            // The full name wins whenever it is set; the relative name is encoded only when
            // fullName is null.
            if (fullName != null)
            {
                p0.pqokk(0x00, fullName);
            }
            else
            {
                p0.pqokk(0x01, this.relativeName);
            }
        }

        void dghzq.uwbbg(txldd p0, bool p1, int p2)
        {
            DerDecoder.livxh((txldd)(-1), p0, p1);
            switch (p2)
            {
                case 0x10000:
                    this.current = fullName = new AlternativeNameCollection();
                    // The context passed on is replaced, so the inner collection starts with
                    // txldd.jjqjw rather than the caller's value.
                    p0 = txldd.jjqjw;
                    break;
                case 0x10001:
                    this.current = relativeName = new vkcao();
                    p0 = txldd.rbsae;
                    break;
                default:
                    // Any tag other than 0x10000 or 0x10001 throws before current is changed.
                    throw new System.Exception();
            }
            this.current.uwbbg(p0, p1, p2);
        }

        private dghzq current;
    }
}
