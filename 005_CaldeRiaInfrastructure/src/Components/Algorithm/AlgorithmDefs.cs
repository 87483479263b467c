using System;
using System.Collections.Generic;
using CaldeRia.Infrastructure.Contracts.Settings;

namespace CaldeRia.Infrastructure.Components.Algorithm
{
	/// <summary>
	/// The Obsolete attribute makes every use of this class raise a compiler warning, not an error.
	/// Existing callers still build and still get this fixed table.
	/// </summary>
	[Obsolete("Replaced with software.json)")]
	public class AlgorithmDefs
	{
		/// <summary>
		/// This field is set once, by the static constructor, and never reassigned in this class.
		/// </summary>
		private static List<AlgorithmInfo> algorithms;

		/// <summary>
		/// Instances carry no state. All data is static and reached through Get, so creating an
		/// object has no effect on the table.
		/// </summary>
		public AlgorithmDefs()
		{
		}

		/// <summary>
		/// The runtime runs this static constructor once, before the first access to the class, so
		/// the table is built a single time per application domain and every caller of Get sees the
		/// same entries.
		/// </summary>
		static AlgorithmDefs()
		{
			// The list is filled completely and only then assigned to the field, so Get never
			// returns a half-built table.
			var list = new List<AlgorithmInfo>();
			// Each entry takes a name, a display name, a typical hashrate, the unit prefix for
			// that hashrate, a flag, and a profit-related value. Where both string arguments use
			// the same key, the name and display name are the same text.
			list.Add(new AlgorithmInfo(du.apt(651498182), du.apt(651498182), 720.0, MetricPrefix.Kilo, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651498229), du.apt(651498210), 360.0, MetricPrefix.Kilo, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651498010), du.apt(651497997), 720.0, MetricPrefix.Kilo, true, 0.0));
			// The hashrate and prefix are read together. For example, 13.0 with Tera means 13
			// tera-units, while 350.0 with Mega means 350 mega-units. A change to either value
			// alters the magnitude.
			list.Add(new AlgorithmInfo(du.apt(651498047), du.apt(651498026), 13.0, MetricPrefix.Tera, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651498072), du.apt(651498053), 350.0, MetricPrefix.Mega, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651498104), du.apt(651498104), 300.0, MetricPrefix.Mega, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651498084), du.apt(651498084), 10.5, MetricPrefix.Mega, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651498094), du.apt(651498094), 2.9, MetricPrefix.Mega, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651498396), du.apt(651498396), 4.5, MetricPrefix.Mega, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651498374), du.apt(651498374), 4.0, MetricPrefix.Mega, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651498416), du.apt(651498416), 3.5, MetricPrefix.Mega, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651498426), du.apt(651498426), 31.0, MetricPrefix.Mega, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651498408), du.apt(651498408), 9.8, MetricPrefix.Mega, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651498452), du.apt(651498452), 320.0, MetricPrefix.Kilo, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651498436), du.apt(651498436), 1.2, MetricPrefix.Mega, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651498482), du.apt(651498482), 11.2, MetricPrefix.Mega, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651498494), du.apt(651498494), 94.5, MetricPrefix.Mega, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651498257), du.apt(651498257), 14.7, MetricPrefix.Mega, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651498269), du.apt(651498269), 11.9, MetricPrefix.Mega, true, 0.0));
			// A hashrate of 0.0 appears in many entries below. Code that divides by or scales with
			// the typical hashrate has to handle zero.
			list.Add(new AlgorithmInfo(du.apt(651498253), du.apt(651498253), 0.0, MetricPrefix.Mega, true, 0.0));
			// From here through the next three entries, the last argument equals the hashrate
			// value, for example 1.33 and 1.33. Most other entries pass 0.0 there, so a nonzero
			// value marks an entry that was given one.
			list.Add(new AlgorithmInfo(du.apt(651498301), du.apt(651498301), 1.33, MetricPrefix.Giga, true, 1.33));
			list.Add(new AlgorithmInfo(du.apt(651498280), du.apt(651498280), 20.3, MetricPrefix.Mega, true, 20.3));
			// 960 is an integer literal for a double parameter. C# converts it implicitly, so it
			// behaves the same as 960.0.
			list.Add(new AlgorithmInfo(du.apt(651498329), du.apt(651498311), 960.0, MetricPrefix.Mega, true, 960));
			list.Add(new AlgorithmInfo(du.apt(651498356), du.apt(651498337), 60.0, MetricPrefix.Mega, true, 60.0));
			// MetricPrefix.None means the hashrate is taken as the plain unit, with no scaling.
			// Here that is 290 units.
			list.Add(new AlgorithmInfo(du.apt(651498346), du.apt(651498346), 290.0, MetricPrefix.None, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651498651), du.apt(651498636), 0.0, MetricPrefix.None, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651498664), du.apt(651498708), 0.0, MetricPrefix.None, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651498739), du.apt(651498727), 0.0, MetricPrefix.None, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651498522), du.apt(651498510), 0.0, MetricPrefix.None, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651498533), du.apt(651498585), 0.0, MetricPrefix.None, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651498572), du.apt(651498622), 0.0, MetricPrefix.None, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651498907), du.apt(651498892), 0.0, MetricPrefix.None, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651498912), du.apt(651498964), 0.0, MetricPrefix.None, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651498955), du.apt(651498955), 490.0, MetricPrefix.None, true, 0.0));
			// This entry repeats its hashrate, 580.0 Mega, as its profit-related value. It is the
			// only such entry after the group above.
			list.Add(new AlgorithmInfo(du.apt(651499005), du.apt(651499005), 580.0, MetricPrefix.Mega, true, 580.0));
			// The name and display name use different keys here, so the two strings can differ.
			list.Add(new AlgorithmInfo(du.apt(651498984), du.apt(651498774), 3000.0, MetricPrefix.Mega, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651498759), du.apt(651498759), 10.0, MetricPrefix.Mega, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651498801), du.apt(651498801), 13.0, MetricPrefix.Mega, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651498815), du.apt(651498815), 15.0, MetricPrefix.Mega, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651498799), du.apt(651498799), 30.0, MetricPrefix.Mega, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651498818), du.apt(651498818), 3.2, MetricPrefix.Mega, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651498828), du.apt(651498828), 0.0, MetricPrefix.Mega, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651498875), du.apt(651498875), 0.0, MetricPrefix.Mega, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651498857), du.apt(651498857), 0.0, MetricPrefix.Mega, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651499161), du.apt(651499161), 0.0, MetricPrefix.Mega, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651499144), du.apt(651499144), 0.0, MetricPrefix.Mega, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651499193), du.apt(651499193), 0.0, MetricPrefix.Mega, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651499179), du.apt(651499179), 0.0, MetricPrefix.Mega, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651499229), du.apt(651499229), 0.0, MetricPrefix.Mega, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651499208), du.apt(651499208), 0.0, MetricPrefix.Mega, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651499252), du.apt(651499252), 0.0, MetricPrefix.Mega, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651499262), du.apt(651499262), 0.0, MetricPrefix.Mega, true, 0.0));
			// Entries from here on mix None and Mega prefixes with zero hashrates. For these, the
			// prefix has no numeric effect while the hashrate stays 0.0.
			list.Add(new AlgorithmInfo(du.apt(651499243), du.apt(651499039), 0.0, MetricPrefix.None, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651499040), du.apt(651499040), 490.0, MetricPrefix.None, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651499092), du.apt(651499092), 0.0, MetricPrefix.None, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651499080), du.apt(651499134), 0.0, MetricPrefix.None, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651499415), du.apt(651499404), 0.0, MetricPrefix.None, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651499428), du.apt(651499484), 0.0, MetricPrefix.None, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651499511), du.apt(651499503), 0.0, MetricPrefix.None, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651499270), du.apt(651499324), 0.0, MetricPrefix.None, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651499349), du.apt(651499343), 0.0, MetricPrefix.None, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651499368), du.apt(651495553), 0.0, MetricPrefix.None, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651495609), du.apt(651495637), 0.0, MetricPrefix.None, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651495664), du.apt(651495655), 0.0, MetricPrefix.None, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651495453), du.apt(651495481), 0.0, MetricPrefix.None, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651495508), du.apt(651495536), 0.0, MetricPrefix.None, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651495535), du.apt(651495813), 0.0, MetricPrefix.None, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651495866), du.apt(651495891), 0.0, MetricPrefix.None, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651495883), du.apt(651495904), 0.0, MetricPrefix.None, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651495704), du.apt(651495729), 0.0, MetricPrefix.None, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651495721), du.apt(651495772), 0.0, MetricPrefix.None, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651495794), du.apt(651495784), 0.0, MetricPrefix.None, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651496065), du.apt(651496119), 0.0, MetricPrefix.None, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651496108), du.apt(651496133), 0.0, MetricPrefix.None, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651496189), du.apt(651495952), 0.0, MetricPrefix.None, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651495942), du.apt(651495997), 0.0, MetricPrefix.None, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651496019), du.apt(651496009), 0.0, MetricPrefix.None, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651496062), du.apt(651496342), 0.0, MetricPrefix.None, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651496369), du.apt(651496367), 0.0, MetricPrefix.None, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651496396), du.apt(651496423), 0.0, MetricPrefix.None, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651496193), du.apt(651496203), 0.0, MetricPrefix.Mega, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651496245), du.apt(651496227), 0.0, MetricPrefix.Mega, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651496273), du.apt(651496273), 0.0, MetricPrefix.Mega, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651496287), du.apt(651496265), 0.0, MetricPrefix.Mega, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651496307), du.apt(651496307), 0.0, MetricPrefix.Mega, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651496316), du.apt(651496316), 0.0, MetricPrefix.Mega, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651496296), du.apt(651496296), 0.0, MetricPrefix.Mega, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651496597), du.apt(651496597), 0.0, MetricPrefix.None, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651496581), du.apt(651496628), 0.0, MetricPrefix.None, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651496614), du.apt(651496614), 0.0, MetricPrefix.None, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651496661), du.apt(651496661), 0.0, MetricPrefix.None, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651496671), du.apt(651496671), 0.0, MetricPrefix.None, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651496655), du.apt(651496655), 0.0, MetricPrefix.None, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651496699), du.apt(651496699), 0.0, MetricPrefix.None, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651496681), du.apt(651496681), 0.0, MetricPrefix.None, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651496470), du.apt(651496470), 0.0, MetricPrefix.None, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651496452), du.apt(651496462), 0.0, MetricPrefix.None, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651496504), du.apt(651496485), 0.0, MetricPrefix.None, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651496494), du.apt(651496494), 0.0, MetricPrefix.None, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651496538), du.apt(651496538), 0.0, MetricPrefix.None, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651496521), du.apt(651496521), 0.0, MetricPrefix.None, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651496567), du.apt(651496567), 0.0, MetricPrefix.None, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651496544), du.apt(651496544), 0.0, MetricPrefix.None, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651496557), du.apt(651496557), 0.0, MetricPrefix.None, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651496855), du.apt(651496834), 0.0, MetricPrefix.None, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651496884), du.apt(651496884), 0.0, MetricPrefix.None, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651496871), du.apt(651496871), 0.0, MetricPrefix.None, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651496918), du.apt(651496918), 0.0, MetricPrefix.None, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651496904), du.apt(651496904), 0.0, MetricPrefix.None, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651496956), du.apt(651496956), 0.0, MetricPrefix.None, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651496934), du.apt(651496934), 0.0, MetricPrefix.None, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651496722), du.apt(651496709), 0.0, MetricPrefix.None, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651496759), du.apt(651496742), 0.0, MetricPrefix.None, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651496792), du.apt(651496778), 0.0, MetricPrefix.None, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651496831), du.apt(651496809), 0.0, MetricPrefix.None, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651497107), du.apt(651497107), 0.0, MetricPrefix.None, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651497090), du.apt(651497090), 0.0, MetricPrefix.None, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651497136), du.apt(651497136), 0.0, MetricPrefix.None, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651497121), du.apt(651497121), 0.0, MetricPrefix.None, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651497168), du.apt(651497168), 0.0, MetricPrefix.None, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651497155), du.apt(651497201), 0.0, MetricPrefix.None, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651497215), du.apt(651497215), 0.0, MetricPrefix.None, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651497199), du.apt(651497199), 0.0, MetricPrefix.None, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651496984), du.apt(651496984), 0.0, MetricPrefix.None, true, 0.0));
			list.Add(new AlgorithmInfo(du.apt(651496968), du.apt(651496968), 0.0, MetricPrefix.None, true, 0.0));
			// The order of the Add calls is the order callers see, since the list is returned
			// without sorting.
			algorithms = list;
		}

		/// <summary>
		/// This returns the shared static list itself, not a copy. Any Add, Remove or edit made by
		/// a caller changes the table for every later caller in the process. The list is never null
		/// after the static constructor has run.
		/// </summary>
		public static List<AlgorithmInfo> Get()
		{
			return algorithms;
		}
	}
}
