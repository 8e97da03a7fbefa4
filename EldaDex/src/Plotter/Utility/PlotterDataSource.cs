/*
 * Lists the two data sources a plotter can be set to: SolmeLix or custom.
 */
namespace EldaDex.Plotter.Utility
{
    public enum PlotterDataSource
    {
        SolmeLix,
        Custom
    }
}
