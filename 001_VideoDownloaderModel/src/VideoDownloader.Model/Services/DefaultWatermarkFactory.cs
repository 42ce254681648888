/*
 * Supplies default watermarks by configuring a text watermark builder to draw the given text in a
 * corner and returning the built transform.
 */
using SelriRen;

namespace VideoDownloader.Model.Services
{
    public class DefaultWatermarkFactory : IWatermarkFactory
    {
        public TransformBase CreateCornerWatermark(string text)
        {
            TextWatermarkTransformBuilder transformBuilder = new TextWatermarkTransformBuilder();

            transformBuilder.SetCornerTextWatermarkDrawer(text);

            // Build's result is cast to TransformBase, so an incompatible build result fails here
            // at runtime.
            return (TransformBase)transformBuilder.Build();
        }
    }
}
