using SettingsPackageLib;
using Tortaza;
using Xunit;

namespace BackEnd.Tests.StandardTransform
{
    public class StandardTransformTests
    {
        static object Call(string method, object value)
        {
            TransformOptions options = new TransformOptions(null, null, value, new SymbolTable(), null);
            // Looks the method up by name on the class in StandardTransform.dll that implements
            // ITransform, passing one TransformOptions.
            return PluginManager.Instance.InvokePluginMethod("StandardTransform.dll", "SettingsPackageLib.ITransform", method, new object[] { options });
        }

        [Fact]
        public void ColorWebPairIsCalledByNameAndRoundTrips()
        {
            // The stored form is not checked, only that Insert gives back the Extract input.
            object stored = Call("ColorWebExtract", "#ff0000");
            Assert.Equal("#ff0000", Call("ColorWebInsert", stored));
        }
    }
}
