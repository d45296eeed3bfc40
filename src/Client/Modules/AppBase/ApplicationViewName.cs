/*
 * Lists the applications that the dashboard shows, in this order, because the dashboard's items
 * come from Enum.GetValues.
 */
namespace Pegasus.Client.Modules.AppBase
{
    /// <summary>
    /// The applications of the client.
    /// </summary>
    public enum ApplicationViewName
    {
        /// <summary>
        /// Value 0; the dashboard selects it when it is built.
        /// </summary>
        Home,
        MethodCreation,
        UVVis,
        ChemometricMethod,
        CustomMethod,
        ProteinA280,
        ProteinA205,
        NucleicAcid,
        dsDNA,
        ssDNA,
        RNA,
        OligoDNA,
        OligoRNA,
        CustomFactor,
        KineticsSetup,
        MicroArray,
        ProteinLabels,
        ProteinBCA,
        ProteinBradford,
        ProteinLowry,
        ProteinPierce660
    }
}
