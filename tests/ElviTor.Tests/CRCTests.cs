/*
 * Checks that CRC.GetCRC, with an int or a uint length, covers only the given leading bytes and
 * gives zero for length zero.
 */
using System.Text;
using Xunit;

namespace ElviTor.Tests
{
    public class CRCTests
    {
        [Fact]
        public void BothOverloadsGiveTheCheckValueOverTheGivenLengthOnly()
        {
            byte[] buf = Encoding.ASCII.GetBytes("123456789XYZ");
            Assert.Equal(0x31C3, CRC.GetCRC(buf, 9));
            Assert.Equal(0x31C3, CRC.GetCRC(buf, 9u));
            Assert.Equal(0, CRC.GetCRC(buf, 0));
        }
    }
}
