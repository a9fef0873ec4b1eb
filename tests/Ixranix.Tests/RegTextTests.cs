using System.Text;
using Xunit;

namespace Ixranix.Tests
{
    public class RegTextTests
    {
        [Fact]
        public void ValidateNumberRefusesTextThatIsNotAPlainNumber()
        {
            Assert.True(RegText.ValidateNumber("640"));
            // The letter O in place of a zero.
            Assert.False(RegText.ValidateNumber("64O"));
            Assert.False(RegText.ValidateNumber("-5"));
            Assert.False(RegText.ValidateNumber("1.5"));
            Assert.False(RegText.ValidateNumber(""));
        }

        [Fact]
        public void ValidateNumberPassesOnlyWhatIntParseCanTake()
        {
            Assert.True(RegText.ValidateNumber("999999999"));
            // 2147483648 is int.MaxValue + 1.
            Assert.False(RegText.ValidateNumber("2147483648"));
        }

        [Fact]
        public void GetValidFileNameReplacesCharactersWindowsForbids()
        {
            // Each of : * ? < > | " / \ and the tab becomes '_'; spaces are kept.
            Assert.Equal("CALRERA TEST VDD_1.2V _ _ _ _ _ _ _ _ _",
                RegText.GetValidFileName("CALRERA TEST VDD:1.2V * ? < > | \" / \\ \t"));
        }

        [Fact]
        public void MirFieldChecksFollowTheStdfFieldWidths()
        {
            // Each width is checked at its maximum and one above: U1 255, U2 65535, U4 4294967295.
            Assert.True(RegText.ValidateU1("255"));
            Assert.False(RegText.ValidateU1("256"));
            Assert.True(RegText.ValidateU2("65535"));
            Assert.False(RegText.ValidateU2("65536"));
            Assert.True(RegText.ValidateU4("4294967295"));
            Assert.False(RegText.ValidateU4("4294967296"));
            Assert.False(RegText.ValidateU2("-1"));
            // Leading whitespace is refused even though the digits fit.
            Assert.False(RegText.ValidateU2(" 12"));
            // A blank field is left empty in the MIR.
            Assert.True(RegText.ValidateU2(""));

            // A Cn field stores its length in one byte, so 255 characters is the limit.
            Assert.True(RegText.ValidateChar(new string('a', 255)));
            Assert.False(RegText.ValidateChar(new string('a', 256)));
        }
    }
}
