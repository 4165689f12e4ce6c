/*
 * Two selection scopes, with All as the default value and Selected as 1.
 */
namespace Melsavan.VertexPainter
{
    public enum SelectionMode
    {
        All,
        Selected
    }
}
