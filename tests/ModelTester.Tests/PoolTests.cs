/*
 * Checks Pool's clamping, its lookups by id and by display name, and Reset. The first tests do not
 * reset the pool and rely only on the values they set.
 */
using ModelTester.Models;
using Xunit;

namespace ModelTester.Tests;

public class PoolTests
{
    [Fact]
    public void SetKttsClampsToTheCoefficientRange()
    {
        // Keso is held between 0.6 and 1, so 0.2 becomes 0.6 and 1.3 becomes 1.
        Pool.SetKtts("Keso", 0.2f);
        Assert.Equal(0.6f, Coeff.Ktts_eso.Value);
        Pool.SetKtts("Keso", 1.3f);
        Assert.Equal(1, Coeff.Ktts_eso.Value);
        Pool.SetKtts("Keso", 0.75f);
        Assert.Equal(0.75f, Pool.GetValue("Keso"));
    }

    [Fact]
    public void UnknownIdsThrow()
    {
        // Each id is either unknown or of the wrong kind for its call. Ids match case-sensitively,
        // so "Pd" fails where "PD" works.
        Assert.Throws<ArgumentException>(() => Pool.GetSensor("Keso"));
        Assert.Throws<ArgumentException>(() => Pool.GetKtts("Kn"));
        Assert.Throws<ArgumentException>(() => Pool.GetParam("Pd"));
        Assert.Throws<ArgumentException>(() => Pool.GetValue("nope"));
        Assert.Throws<ArgumentException>(() => Pool.GetValueName("nope", out _));
        Assert.Throws<ArgumentException>(() => Pool.SetKtts("Kn", 1));
        Assert.Throws<ArgumentException>(() => Pool.SetSensor("Keso", 1));
        Assert.Throws<ArgumentException>(() => Pool.SetSensorToolTip("Keso", ""));
    }

    [Fact]
    public void GetParamLooksInTheSensorsThenTheCoefficients()
    {
        Assert.Same(Sensor.Pd, Pool.GetParam("PD"));
        Assert.Same(Coeff.Ktts_gaz, Pool.GetParam("Kgaz"));
    }

    [Fact]
    public void GetValueNameTakesTheFirstParameterOfThatNameWithItsVisibility()
    {
        Pool.Reset();
        // KnR is set too, so the lookup must pick Kn's 0.7 over KnR's 70. Visible is restored in
        // the finally block because Sensor.Kn is shared with other tests.
        Pool.SetSensor("Kn", 0.7f);
        Pool.SetSensor("KnR", 70);
        Sensor.Kn.Visible = false;
        try
        {
            Assert.Equal(0.7f, Pool.GetValueName("Кн", out bool visible));
            Assert.False(visible);
            Assert.Equal(1, Pool.GetValueName("Кгаз", out visible));
            Assert.True(visible);
        }
        finally
        {
            Sensor.Kn.Visible = true;
        }
    }

    [Fact]
    public void ResetReturnsSensorsToTheirDefaultsAndCoefficientsToOne()
    {
        Pool.SetSensor("Tenv", 45);
        Pool.SetSensor("Hrel", 12);
        Pool.SetKtts("Kvib", 0.7f);
        Pool.Reset();
        // Reset restores Tenv to 20, Hrel to 0 and Kvib to 1.
        Assert.Equal(20, Pool.GetValue("Tenv"));
        Assert.Equal(0, Pool.GetValue("Hrel"));
        Assert.Equal(1, Pool.GetValue("Kvib"));
    }
}
