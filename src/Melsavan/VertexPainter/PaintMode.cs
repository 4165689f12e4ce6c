/*
 * Two painting modes, Brush and Bucket; Brush is the default value.
 */
namespace Melsavan.VertexPainter
{
    public enum PaintMode
    {
        Brush,
        Bucket
    }
}
