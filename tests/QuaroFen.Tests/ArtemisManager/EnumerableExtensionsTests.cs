/*
 * Tests the IndexOf extension, which gives the zero-based position of an item in a lazily yielded
 * sequence or an array and compares items by value.
 */
using System.Collections.Generic;
using QuaroFen.ArtemisManager.Extensions;
using Xunit;

namespace QuaroFen.Tests.ArtemisManager
{
    public class EnumerableExtensionsTests
    {
        private static IEnumerable<string> Names()
        {
            yield return "Lobby";
            yield return "Metal";
        }

        [Fact]
        public void IndexOfFindsAnItemOfAnIteratorSequence()
        {
            Assert.Equal(1, Names().IndexOf("Metal"));
        }

        [Fact]
        public void IndexOfFindsAnEqualValue()
        {
            Assert.Equal(2, new[] { 4, 7, 9 }.IndexOf(9));
            // A string built from a char array is a different instance, so the match must use
            // equality, not reference.
            Assert.Equal(1, new[] { "Lobby", "Metal" }.IndexOf(new string("Metal".ToCharArray())));
        }
    }
}
