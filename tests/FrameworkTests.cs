/*
 * Checks the shared building blocks the game rests on: the big-integer CocInt and its short
 * display form, string encryption with a key, and the JSON serializer run on a small save-like
 * class. Each test calls these directly with literal values, outside any Play session.
 */
using System;
using System.Security.Cryptography;
using TaldeNor.DataTypes;
using TaldeNor.Utils;
using Xunit;

namespace Game.Tests
{
    public class FrameworkTests
    {
        /// <summary>
        /// Stands in for a save, with one int field and one CocInt field, both public so the JSON
        /// round trip carries them.
        /// </summary>
        public class Saved
        {
            public int Stage;
            public CocInt Orbs;
        }

        [Fact]
        public void CocIntArithmeticCutsTowardZeroAndCompares()
        {
            CocInt big = new CocInt("123456789012345678901234567890");
            // Adding 1 to a 30-digit value keeps every digit, so CocInt is not limited to 64 bits.
            Assert.Equal("123456789012345678901234567891", (big + 1).ToString());
            // Multiplying by a float cuts toward zero, so 100 × 0.015 = 1.5 becomes 1.
            Assert.Equal("1", ((CocInt)100 * 0.015f).ToString());
            Assert.Equal("1", ((CocInt)100 * 0.01f).ToString());
            // 50 × 3 = 150, divided by 4 gives 37.5, which is cut to 37.
            Assert.Equal("37", (50f * new CocInt(3) / new CocInt(4)).ToString());
            // The square root of 1000001 by bisection gives its whole part, 1000.
            Assert.Equal("1000", CocInt.NThRootBisection(new CocInt(1000001), 2).ToString());
            Assert.True(big > 5 && new CocInt(-3).IsNegative && new CocInt(7) == 7);
            Assert.Equal(-1, new CocInt(2).CompareTo(new CocInt(3)));
        }

        [Fact]
        public void CocIntPrettyFormatRoundsIntoOrders()
        {
            Assert.Equal("999", new CocInt(999).ToPrettyString());
            // Values of a thousand and up show three significant digits with an order letter. At
            // two decimals, 999999 rounds up into the next order and reads 1.00M.
            Assert.Equal("1.23K", new CocInt(1234).ToPrettyString());
            Assert.Equal("1.00M", new CocInt(999999).ToPrettyString(2));
            Assert.Equal("-15.0K", new CocInt(-15000).ToPrettyString(1));
            Assert.Equal("NO", new CocInt("1e30").GetNumberOrder(2));
        }

        [Fact]
        public void StringEncryptionRoundTripsAndRefusesAnotherKey()
        {
            // Decrypting with another key throws a CryptographicException instead of returning
            // wrong text.
            string secret = StringEncryption.Encrypt("{\"Stage\":3}", "key");
            Assert.Equal("{\"Stage\":3}", StringEncryption.Decrypt(secret, "key"));
            Assert.ThrowsAny<CryptographicException>(() => StringEncryption.Decrypt(secret, "other"));
        }

        [Fact]
        public void JsonRoundTripsPublicFieldsWithCocInt()
        {
            Saved saved = new Saved { Stage = 4, Orbs = new CocInt("98765432109876543210") };
            Saved back = JSON.Deserialize<Saved>(JSON.Serialize(saved, false, false));
            Assert.Equal(4, back.Stage);
            Assert.Equal(saved.Orbs, back.Orbs);
            // A CocInt array accepts both plain number elements and quoted-string elements.
            Assert.Equal("2500", JSON.Deserialize<CocInt[]>("[100, \"2500\"]")[1].ToString());
        }
    }
}
