using System.Collections.Generic;
using BeastBreaker.Resources;
using Xunit;

namespace BeastBreaker.Tests
{
    public class ResourceTests
    {
        [Fact]
        public void GainUpToMaxRaisesGainAndBecomeMax()
        {
            var resource = new Resource(5, 8);
            var heard = new List<string>();
            resource.onGain += r => heard.Add("gain to " + r.resultAmount);
            resource.onBecomeMax += r => heard.Add("max");

            Assert.True(resource.Gain(5).Result);

            Assert.Equal(8, resource.amount);
            Assert.Equal(new[] { "gain to 8", "max" }, heard);
        }
    }
}
