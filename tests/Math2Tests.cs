/*
 * Checks Math2 in degrees: Angle gives 90 along +x and 180 along +y.
 */
using Util;
using Xunit;

namespace Tests
{
    public class Math2Tests
    {
        [Fact]
        public void AngleAndTrigonometryWorkInDegrees()
        {
            Assert.Equal(90f, Math2.Angle(0, 0, 1, 0), 3);
            Assert.Equal(180f, Math2.Angle(0, 0, 0, 1), 3);
            Assert.Equal(1f, Math2.Sin(90), 5);
            Assert.Equal(-1f, Math2.Cos(180), 5);
        }
    }
}
