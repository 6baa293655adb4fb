namespace Raltevio.Processor.Kuka.KukaInlineWelding.Processes
{
    /// <summary>
    /// The TouchSense correction a Correction event sends; only 1D and 2D are written.
    /// </summary>
    public enum KukaInlineWeldingCorrectionType
    {
        Undefined,
        Correction1D,
        Correction2D,
        Correction3D,
        Correction6D,
    }

    /// <summary>
    /// The end of the seam a touch search measures.
    /// </summary>
    public enum KukaInlineWeldingSearchIndex
    {
        Undefined,
        Start,
        End,
    }
}
