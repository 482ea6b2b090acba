namespace Dundas.Olap.Data
{
    /// <summary>
    /// Names of the kinds of measures a cube schema holds.
    /// </summary>
    internal static class MeasureType
    {
        /// <summary>
        /// Name of the group holding the KPIs.
        /// </summary>
        public const string Kpis = Kpi.KpiName;
    }
}
