/*
 * Checks both ends of the temperature colour scale and one point inside it: -22, 0 and 46 each
 * give a fixed colour, while 47 throws ArgumentOutOfRangeException instead of being clamped.
 */
using System;
using Xamarin.Forms;
using Xunit;
using ZallaLix.App.Classes;

namespace ZallaLix.App.Tests
{
    public class RuleTests
    {
        [Fact]
        public void TempColorsRunFromMinus22To46DegreesAndNoFurther()
        {
            var colors = new TempcolorList();

            Assert.Equal(Color.FromRgb(238, 238, 238), colors.GetTempColor(-22));
            Assert.Equal(Color.FromRgb(0, 102, 85), colors.GetTempColor(0));
            Assert.Equal(Color.FromRgb(64, 0, 0), colors.GetTempColor(46));
            Assert.Throws<ArgumentOutOfRangeException>(() => colors.GetTempColor(47));
        }
    }
}
