/*
 * Exercises the module through the stub hooks. xUnit builds a fresh instance for each test, so
 * each test loads the module and unloads it in Dispose. RenderRain names the map, sets camera X to
 * 400 and the player's speed, starts the level, updates the player, and renders one particle at
 * (10, 300), leaving the recorded draws in Draw.Pixel.
 */
using Celeste;
using Celeste.Mod.CrispyCrawvernJaunt;
using Microsoft.Xna.Framework;
using Monocle;
using Xunit;

public class ModuleTests : IDisposable {
    private readonly CrispyCrawvernJauntModule module = new();

    public ModuleTests() => module.Load();

    /// <summary>
    /// UnloadRestoresGameRain has already unloaded by the time this runs, so a second Unload must
    /// not throw.
    /// </summary>
    public void Dispose() => module.Unload();

    private static RainFG RenderRain(string map, float speed, float linearFade = 1) {
        Draw.Pixel.Draws.Clear();
        Level level = new() { Session = new() { MapData = new() { Data = new() { Name = map } } }, Camera = new() { X = 400 } };
        new LevelLoader { Level = level }.StartLevel();
        new Player { Speed = new(speed, 0) }.Update();
        RainFG rain = new() { Alpha = 0.5f, linearFade = linearFade, particles = [new() { Position = new(10, 300), Scale = Vector2.One }] };
        rain.Render(level);
        return rain;
    }

    [Fact]
    public void OwnMapDrawsItsRainSlantedBySpeed() {
        RainFG rain = RenderRain("Someone/CrispyCrawvernJaunt", 120);
        float rotation = MathF.PI / 2 - MathF.PI / 8;
        // The rotation is a quarter turn less an eighth of pi, and the particle's Speed must point
        // the same way, so the drawn slant matches the motion.
        Assert.Equal((new Vector2(314, -8), new Color(5, 6, 12, 63), Vector2.One, rotation), Assert.Single(Draw.Pixel.Draws));
        Vector2 speed = rain.particles[0].Speed;
        Assert.InRange(speed.Length(), 200, 600);
        Assert.Equal(rotation, MathF.Atan2(speed.Y, speed.X), 0.001f);
    }

    [Fact]
    public void OnlyTheLastSegmentNamesTheMap() {
        // The map sits under a CrispyCrawvernJaunt folder but has another final segment, so only
        // the stub's plain white draw at the stored position should appear.
        RenderRain("CrispyCrawvernJaunt/OtherMap", 120);
        Assert.Equal((new Vector2(10, 300), Color.White, Vector2.One, 0f), Assert.Single(Draw.Pixel.Draws));
    }

    [Fact]
    public void ZeroFadeDrawsNothing() {
        RenderRain("CrispyCrawvernJaunt", 0, linearFade: 0);
        Assert.Empty(Draw.Pixel.Draws);
    }

    [Fact]
    public void UnloadRestoresGameRain() {
        module.Unload();
        RenderRain("CrispyCrawvernJaunt", 120);
        Assert.Equal(Color.White, Assert.Single(Draw.Pixel.Draws).Color);
    }

    [Fact]
    public void PlayedSoundIsLogged() {
        StringWriter output = new();
        // Output is read from Console, which the stub Logger writes to only for tags set to
        // Verbose.
        Console.SetOut(output);
        new SoundSource().Play("event:/game/general/diamond_touch");
        Assert.Contains("[CrispyCrawvernJauntModule] Sound played: event:/game/general/diamond_touch", output.ToString());
    }
}
