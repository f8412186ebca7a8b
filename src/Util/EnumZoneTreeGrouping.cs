namespace Ixvevo.San.SanXpert
{
    /// <summary>
    /// How the nodes of the zone tree are grouped (<see cref="RegistryDefaults.zoneTreeAlgorithm"/>).
    /// </summary>
    public enum EnumZoneTreeGrouping
    {
        /// <summary>Grouped by the separator characters in the zone names</summary>
        SeparatorBased
    }
}
