/*
 * Checks four extension methods from Extensions (AddCurveEnds, the index-list RemoveAt, Mirror and
 * SecondLast) on small literal inputs, comparing the whole list or array each call leaves behind.
 */
using System;
using System.Collections.Generic;
using Extensions;
using Xunit;

namespace GrasshopperProjects.Tests
{
    public class ExtensionsTests
    {
        [Fact]
        public void AddCurveEndsAddsMissingPartners()
        {
            var first = new List<int> { 3, 4 };
            // With true, 3 gains 2 in front and 4 gains 5 behind, while the already paired 2,3
            // stays as it is.
            first.AddCurveEnds(true);
            Assert.Equal(new[] { 2, 3, 4, 5 }, first);

            var paired = new List<int> { 2, 3 };
            paired.AddCurveEnds(true);
            Assert.Equal(new[] { 2, 3 }, paired);

            var later = new List<int> { 3, 4, 6 };
            later.AddCurveEnds(false);
            // With false, 3 is dropped and 7 is added after 6, and a lone 3 leaves nothing.
            Assert.Equal(new[] { 4, 6, 7 }, later);

            var single = new List<int> { 3 };
            single.AddCurveEnds(false);
            Assert.Empty(single);
        }

        [Fact]
        public void RemoveAtRemovesOnlyWholePairs()
        {
            var list = new List<int> { 0, 1, 2, 3, 4, 5 };
            // Index 4 is listed, but its element stays, because only 2 and 3 go.
            list.RemoveAt(new[] { 2, 3, 4 });
            Assert.Equal(new[] { 0, 1, 4, 5 }, list);
        }

        [Fact]
        public void MirrorCopiesTheUpperTriangleDown()
        {
            var matrix = new[,] { { 1, 2, 3 }, { 4, 5, 6 }, { 7, 8, 9 } };
            // Each cell below the diagonal takes its transposed partner: [1,0] gets 2, [2,0] gets
            // 3 and [2,1] gets 6.
            matrix.Mirror();
            Assert.Equal(new[,] { { 1, 2, 3 }, { 2, 5, 6 }, { 3, 6, 9 } }, matrix);
        }

        [Fact]
        public void SecondLastNeedsTwoItems()
        {
            Assert.Equal(2, new[] { 1, 2, 3 }.SecondLast());
            Assert.Throws<ArgumentOutOfRangeException>(() => new[] { 1 }.SecondLast());
        }
    }
}
