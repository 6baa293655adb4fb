/*
 * Uses the default Kuka main processor unchanged, adding no members of its own.
 */
using Raltevio.Processor.Kuka.Default.MainProcessor;

namespace Raltevio.Processor.Kuka.KukaInline.MainProcessor
{
    internal class MainProcessorKukaInline : MainProcessorKuka
    {
    }
}
