/*
 * Checks Criptystr against a fixed 32-character lowercase hex digest, and checks that Crip and
 * DeCrip convert text to Base64 and back.
 */
using Xunit;

namespace Apontador
{
    public class CriptyTestes
    {
        [Fact]
        public void CriptystrDaOMD5EmHexMinusculo()
        {
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", Cripty.Criptystr("abc"));
        }

        [Fact]
        public void CripEDeCripFazemOBase64EVoltam()
        {
            // Both asserts use the same pair, so DeCrip is shown to undo Crip.
            Assert.Equal("cG9udG8=", Cripty.Crip("ponto"));
            Assert.Equal("ponto", Cripty.DeCrip("cG9udG8="));
        }
    }
}
