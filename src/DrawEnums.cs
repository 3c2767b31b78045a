/*
 * Declares drawing import kinds with Description labels, and numbered kinds of signature to
 * insert.
 */
using System.ComponentModel;

namespace EvbeLia
{
    public enum ImportDrawType
    {
        [Description("零件")]
        Part = 1,
        [Description("常规")]
        General = 2,
    }

    public enum InsertSignatureType
    {
        kImgSign = 0,
        kRegistrarSeal = 1,
        kPlotSeal = 2,
        kCounterSign = 3,
    }
}
