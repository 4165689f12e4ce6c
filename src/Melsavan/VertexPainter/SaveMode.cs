/*
 * Two save targets, with Instance as the default value and Asset as 1.
 */
namespace Melsavan.VertexPainter
{
		public enum SaveMode
		{
			Instance,
			Asset
		}
}
