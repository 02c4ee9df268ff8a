/*
 * Tests shared helpers: a string turned into a path segment and back, the refusal of an empty
 * segment, and a tree built from a sorted list that keeps its order and finds items by value.
 */
using Veldatix.Base.Shared.Model.Services;
using Xunit;

namespace Veldatix.Torvalix.App.Tests
{
    public class SharedRulesTests
    {
        [Theory]
        [InlineData("TORVALIX", "VE9SVkFMSVg")]
        [InlineData("CO>>?", "Q08-Pj8")]
        public void PathSegmentsAreBase64UrlWithoutPaddingAndDecodeBack(string value, string segment)
        {
            // Each pair is checked both ways: encoding the value gives exactly the given segment,
            // and decoding that segment gives the value back.
            Assert.Equal(segment, value.UrlSafe());
            Assert.Equal(value, segment.FromUriCompatible());
        }

        [Fact]
        public void AnEmptyPathSegmentIsRefused()
        {
            Assert.Throws<ArgumentException>(() => "".UrlSafe());
        }

        [Fact]
        public void TreeFromSortedListKeepsTheOrderAndFindsEachItem()
        {
            var sorted = Enumerable.Range(1, 10).ToList();

            var tree = Tree<int>.CreateTreeFromSortedList(sorted, EqualityComparer<int>.Default);

            Assert.Equal(sorted, tree.ToList());
            Assert.All(sorted, x => Assert.Equal(x, tree.GetNode(x).Data));
            // A value that is not in the list gives null rather than throwing.
            Assert.Null(tree.GetNode(11));
        }
    }
}
