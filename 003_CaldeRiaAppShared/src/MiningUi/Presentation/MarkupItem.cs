/*
 * Holds a text, a colour and a bold flag and renders them through MarkupHelper.
 * DevicePresentation.GetStatus uses it for the coloured device state label.
 */
using GARVARO.Infrastructure.Utils;

namespace CaldeRia.App.Shared.MiningUi.Presentation
{
    public class MarkupItem
    {
        public MarkupItem()
        {
            this.PlainText = string.Empty;
            this.Color = string.Empty;
        }

        public MarkupItem(string plainText, string color, bool bold = false)
        {
            this.PlainText = plainText;
            this.Color = color;
            this.Bold = bold;
        }


        public string PlainText
        {
            get;
            set;
        }

        public string Color
        {
            get;
            set;
        }

        public bool Bold
        {
            get;
            set;
        }

        /// <summary>
        /// A null Color yields plain or bold text. Any other colour, including the empty string set
        /// by the parameterless constructor, goes through MakeFormat.
        /// </summary>
        public string GetFormatted()
        {
            if (this.Color == null && this.Bold)
            {
                return MarkupHelper.MakeBold(this.PlainText);
            }
            else if (this.Color == null && !this.Bold)
            {
                return this.PlainText;
            }

            return MarkupHelper.MakeFormat(this.PlainText, this.Color, this.Bold);
        }
    }
}
