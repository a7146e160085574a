/*
 * Checks the heatwave screen distortion in Sector2. Walking into room C under heatwave weather
 * turns it on at strength 0.003, and its _UVOffset.w moves at -0.2 per second. Walking out
 * disables it and stops the offset, and marking the room as lava doubles the strength to 0.006.
 */
using UnityEngine;
using Xunit;

public class CameraTests : GameTest
{
    [Fact]
    public void TheHeatwaveSectorDistortsTheFrameTwiceAsStronglyInALavaRoom()
    {
        StandIn.RegisterScene("Sector2", GameManager.sceneIndex("Sector2"), Scenes.Sector2);
        var p = Boot();
        var heat = Camera.main.GetComponent<HeatwaveEffect>();
        var c = GameObject.Find("Room room-c").GetComponent<Room>();
        c.sector.weather = Sector.Weather.Heatwave;
        float Strength() => heat.material.GetFloat("_NormalTexStrength");
        float W() => heat.material.GetVector("_UVOffset").w;
        bool IntoC() => Walk("MoveY", -1, () => p.currentRoom == c && p.transform.position.z < -90, 20);

        Assert.True(IntoC());
        Assert.Equal(0.003f, Strength());
        // The offset trails by a frame: it matches -0.2 times Time.time less one Time.frameTime.
        Assert.Equal(-0.2f * (Time.time - Time.frameTime), W(), 4);
        Assert.True(Walk("MoveY", 1, () => p.transform.position.z > 30, 20));
        Assert.False(heat.enabled);
        float w = W();
        Run(1);
        // A further second outside leaves w unchanged, so the disabled effect no longer advances
        // the offset.
        Assert.Equal(w, W());
        c.lava = true;
        Assert.True(IntoC());
        Assert.Equal(0.006f, Strength());
    }
}
