/// <summary>
/// Maps a software edition, plus a miner limit when the edition is UltimatePlus, to a fixed
/// EditionUpgradeOffer through four separate lookup tables written as if-chains. The class holds no
/// state, so each method's result depends only on its two arguments and calls can come in any
/// order. Each chain returns on the first matching edition, and the tests never overlap, so the row
/// order does not change the result. Editions or limits with no row fall through to a parameterless
/// EditionUpgradeOffer. The single-step and extended chains use a four-argument constructor, and
/// the two add-on chains use a five-argument one.
/// </summary>
internal sealed class EditionUpgradeCatalog
{
    public EditionUpgradeCatalog()
    {
    }

    /// <summary>
    /// Offers the next edition on the ladder Standard, Pro, Premium, Enterprise, Ultimate100,
    /// Ultimate200, Ultimate300, UltimatePlus. minerLimit only matters once the edition is
    /// UltimatePlus. From there the edition stays the same and the last argument steps through 400,
    /// 500 and 600. Each of those values matches the minerLimit test of the following row, so
    /// passing 400 back in yields the row that hands out 500.
    /// </summary>
    public EditionUpgradeOffer GetUpgradeOffer(CaldeRia.Components.SoftwareEdition edition, int minerLimit)
    {
        if (edition == CaldeRia.Components.SoftwareEdition.Standard)
            return new EditionUpgradeOffer(CaldeRia.Components.SoftwareEdition.Pro, 50, StringLookup.cxm(-1533275488), 0);
        if (edition == CaldeRia.Components.SoftwareEdition.Pro)
            return new EditionUpgradeOffer(CaldeRia.Components.SoftwareEdition.Premium, 85, StringLookup.cxm(-1533275523), 0);
        if (edition == CaldeRia.Components.SoftwareEdition.Premium)
            return new EditionUpgradeOffer(CaldeRia.Components.SoftwareEdition.Enterprise, 170, StringLookup.cxm(-1533275593), 0);
        if (edition == CaldeRia.Components.SoftwareEdition.Enterprise)
            return new EditionUpgradeOffer(CaldeRia.Components.SoftwareEdition.Ultimate100, 360, StringLookup.cxm(-1533275633), 0);
        if (edition == CaldeRia.Components.SoftwareEdition.Ultimate100)
            return new EditionUpgradeOffer(CaldeRia.Components.SoftwareEdition.Ultimate200, 550, StringLookup.cxm(-1533276710), 0);
        if (edition == CaldeRia.Components.SoftwareEdition.Ultimate200)
            return new EditionUpgradeOffer(CaldeRia.Components.SoftwareEdition.Ultimate300, 550, StringLookup.cxm(-1533276768), 0);
        if (edition == CaldeRia.Components.SoftwareEdition.Ultimate300)
            return new EditionUpgradeOffer(CaldeRia.Components.SoftwareEdition.UltimatePlus, 500, StringLookup.cxm(-1533276794), 400);
        // Both the edition and the limit must match here. The Ultimate300 row above hands out 400,
        // which makes this row the next step.
        if (edition == CaldeRia.Components.SoftwareEdition.UltimatePlus && minerLimit == 400)
            return new EditionUpgradeOffer(CaldeRia.Components.SoftwareEdition.UltimatePlus, 500, StringLookup.cxm(-1533276820), 500);
        if (edition == CaldeRia.Components.SoftwareEdition.UltimatePlus && minerLimit == 500)
            return new EditionUpgradeOffer(CaldeRia.Components.SoftwareEdition.UltimatePlus, 500, StringLookup.cxm(-1533276878), 600);
        // Reached for UltimatePlus with a limit other than 400 or 500, such as 600, and for any
        // edition value that has no row above.
        return new EditionUpgradeOffer();
    }

    /// <summary>
    /// Jumps two editions at once. Each integer is the sum of the two single steps it skips in
    /// GetUpgradeOffer. For example, Pro goes to Enterprise at 255 = 85 + 170, and Enterprise goes
    /// to Ultimate200 at 910 = 360 + 550.
    /// </summary>
    public EditionUpgradeOffer GetExtendedUpgradeOffer(CaldeRia.Components.SoftwareEdition edition, int minerLimit)
    {
        if (edition == CaldeRia.Components.SoftwareEdition.Standard)
            return new EditionUpgradeOffer(CaldeRia.Components.SoftwareEdition.Premium, 135, StringLookup.cxm(-1533276904), 0);
        if (edition == CaldeRia.Components.SoftwareEdition.Pro)
            return new EditionUpgradeOffer(CaldeRia.Components.SoftwareEdition.Enterprise, 255, StringLookup.cxm(-1533276946), 0);
        if (edition == CaldeRia.Components.SoftwareEdition.Premium)
            return new EditionUpgradeOffer(CaldeRia.Components.SoftwareEdition.Ultimate100, 530, StringLookup.cxm(-1533277011), 0);
        if (edition == CaldeRia.Components.SoftwareEdition.Enterprise)
            return new EditionUpgradeOffer(CaldeRia.Components.SoftwareEdition.Ultimate200, 910, StringLookup.cxm(-1533277065), 0);
        if (edition == CaldeRia.Components.SoftwareEdition.Ultimate100)
            return new EditionUpgradeOffer(CaldeRia.Components.SoftwareEdition.Ultimate300, 1100, StringLookup.cxm(-1533277118), 0);
        if (edition == CaldeRia.Components.SoftwareEdition.Ultimate200)
            return new EditionUpgradeOffer(CaldeRia.Components.SoftwareEdition.UltimatePlus, 1050, StringLookup.cxm(-1533277144), 400);
        if (edition == CaldeRia.Components.SoftwareEdition.Ultimate300)
            return new EditionUpgradeOffer(CaldeRia.Components.SoftwareEdition.UltimatePlus, 1000, StringLookup.cxm(-1533277170), 500);
        // Only the 400 limit has a row here. From 500, GetUpgradeOffer has just one step left (to
        // 600), so UltimatePlus at 500 gets the default offer.
        if (edition == CaldeRia.Components.SoftwareEdition.UltimatePlus && minerLimit == 400)
            return new EditionUpgradeOffer(CaldeRia.Components.SoftwareEdition.UltimatePlus, 1000, StringLookup.cxm(-1533276204), 600);
        return new EditionUpgradeOffer();
    }

    /// <summary>
    /// Each row passes two integers. In every row the second integer equals the first integer of
    /// the row before; for example, Premium has 20, 10 and Pro has 10, 5. Standard has no row and
    /// gets the default offer, unlike in the two upgrade chains.
    /// </summary>
    public EditionUpgradeOffer GetAddOnOffer(CaldeRia.Components.SoftwareEdition edition, int minerLimit)
    {
        if (edition == CaldeRia.Components.SoftwareEdition.Pro)
            return new EditionUpgradeOffer(CaldeRia.Components.SoftwareEdition.Premium, StringLookup.cxm(-1533276230), 10, 5, 0);
        if (edition == CaldeRia.Components.SoftwareEdition.Premium)
            return new EditionUpgradeOffer(CaldeRia.Components.SoftwareEdition.Enterprise, StringLookup.cxm(-1533276266), 20, 10, 0);
        if (edition == CaldeRia.Components.SoftwareEdition.Enterprise)
            return new EditionUpgradeOffer(CaldeRia.Components.SoftwareEdition.Ultimate100, StringLookup.cxm(-1533276297), 50, 20, 0);
        if (edition == CaldeRia.Components.SoftwareEdition.Ultimate100)
            return new EditionUpgradeOffer(CaldeRia.Components.SoftwareEdition.Ultimate200, StringLookup.cxm(-1533276329), 85, 50, 0);
        if (edition == CaldeRia.Components.SoftwareEdition.Ultimate200)
            return new EditionUpgradeOffer(CaldeRia.Components.SoftwareEdition.Ultimate300, StringLookup.cxm(-1533276361), 120, 85, 0);
        if (edition == CaldeRia.Components.SoftwareEdition.Ultimate300)
            return new EditionUpgradeOffer(CaldeRia.Components.SoftwareEdition.UltimatePlus, StringLookup.cxm(-1533276393), 150, 120, 400);
        if (edition == CaldeRia.Components.SoftwareEdition.UltimatePlus && minerLimit == 400)
            return new EditionUpgradeOffer(CaldeRia.Components.SoftwareEdition.UltimatePlus, StringLookup.cxm(-1533276425), 180, 150, 500);
        if (edition == CaldeRia.Components.SoftwareEdition.UltimatePlus && minerLimit == 500)
            return new EditionUpgradeOffer(CaldeRia.Components.SoftwareEdition.UltimatePlus, StringLookup.cxm(-1533276457), 210, 180, 600);
        // Standard, UltimatePlus at 600 and any unlisted value end here.
        return new EditionUpgradeOffer();
    }

    /// <summary>
    /// Uses the same edition ladder and the same 400/500/600 limit stepping as GetAddOnOffer, but
    /// with smaller first integers, e.g. 8 instead of 10 for Pro. The second integer again repeats
    /// the previous row's first one (16, 8 after 8, 4).
    /// </summary>
    public EditionUpgradeOffer GetBulkAddOnOffer(CaldeRia.Components.SoftwareEdition edition, int minerLimit)
    {
        if (edition == CaldeRia.Components.SoftwareEdition.Pro)
            return new EditionUpgradeOffer(CaldeRia.Components.SoftwareEdition.Premium, StringLookup.cxm(-1533276489), 8, 4, 0);
        if (edition == CaldeRia.Components.SoftwareEdition.Premium)
            return new EditionUpgradeOffer(CaldeRia.Components.SoftwareEdition.Enterprise, StringLookup.cxm(-1533276527), 16, 8, 0);
        if (edition == CaldeRia.Components.SoftwareEdition.Enterprise)
            return new EditionUpgradeOffer(CaldeRia.Components.SoftwareEdition.Ultimate100, StringLookup.cxm(-1533276532), 40, 16, 0);
        if (edition == CaldeRia.Components.SoftwareEdition.Ultimate100)
            return new EditionUpgradeOffer(CaldeRia.Components.SoftwareEdition.Ultimate200, StringLookup.cxm(-1533276566), 70, 40, 0);
        if (edition == CaldeRia.Components.SoftwareEdition.Ultimate200)
            return new EditionUpgradeOffer(CaldeRia.Components.SoftwareEdition.Ultimate300, StringLookup.cxm(-1533276600), 100, 70, 0);
        if (edition == CaldeRia.Components.SoftwareEdition.Ultimate300)
            return new EditionUpgradeOffer(CaldeRia.Components.SoftwareEdition.UltimatePlus, StringLookup.cxm(-1533276634), 125, 100, 400);
        if (edition == CaldeRia.Components.SoftwareEdition.UltimatePlus && minerLimit == 400)
            return new EditionUpgradeOffer(CaldeRia.Components.SoftwareEdition.UltimatePlus, StringLookup.cxm(-1533276668), 150, 125, 500);
        if (edition == CaldeRia.Components.SoftwareEdition.UltimatePlus && minerLimit == 500)
            return new EditionUpgradeOffer(CaldeRia.Components.SoftwareEdition.UltimatePlus, StringLookup.cxm(-1533277726), 175, 150, 600);
        return new EditionUpgradeOffer();
    }
}
