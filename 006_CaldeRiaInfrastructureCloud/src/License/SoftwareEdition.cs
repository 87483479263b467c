/*
 * Sets the numeric license edition codes; the explicit values make the numbering jump.
 */
using System;

namespace CaldeRia.Infrastructure.Cloud.License
{
    [Serializable]
    public enum SoftwareEdition
    {
        Free = 0,
        Standard,
        Pro,
        Premium,
        Enterprise,
        /// <summary>
        /// Values follow Enterprise = 4, Enterprise60 = 11, Ultimate100 = 5, Ultimate200 = 6,
        /// Ultimate300 = 7.
        /// </summary>
        Enterprise60 = 11,
        Ultimate100 = 5,
        Ultimate200,
        Ultimate300,
        /// <summary>
        /// This is an alias, so Ultimate and Ultimate200 are both 6.
        /// </summary>
        Ultimate = Ultimate200,
        UltimatePlus = 10,
        ProductSubscription = 20
    }
}
