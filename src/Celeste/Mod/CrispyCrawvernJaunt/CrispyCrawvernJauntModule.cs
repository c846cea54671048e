/*
 * Hooks game methods to record the loaded map's name at level start, cache the player's speed
 * after each update, log every sound played, and redraw foreground rain on one named map.
 * StartLevel must run before RainRender, which reads the name through IsCurrentMap. OnPlayerUpdate
 * writes playerSpeed and RainRender reads it to tilt the rain.
 */
using Microsoft.Xna.Framework;
using MonoMod.ModInterop;
using MonoMod.Utils;
using Monocle;
using System.Linq;

namespace Celeste.Mod.CrispyCrawvernJaunt;

public class CrispyCrawvernJauntModule : EverestModule {
    public static CrispyCrawvernJauntModule Instance { get; private set; }

    private const string MAPNAME = "CrispyCrawvernJaunt";
    private string currentMapName;
    /// <summary>
    /// Only the last '/' segment is compared, so "x/y/CrispyCrawvernJaunt" matches.
    /// </summary>
    public bool IsCurrentMap => currentMapName.Split('/').Last() == MAPNAME;

    public override Type SettingsType => typeof(CrispyCrawvernJauntModuleSettings);
    public static CrispyCrawvernJauntModuleSettings Settings => (CrispyCrawvernJauntModuleSettings) Instance._Settings;

    public override Type SessionType => typeof(CrispyCrawvernJauntModuleSession);
    public static CrispyCrawvernJauntModuleSession Session => (CrispyCrawvernJauntModuleSession) Instance._Session;

    public override Type SaveDataType => typeof(CrispyCrawvernJauntModuleSaveData);
    public static CrispyCrawvernJauntModuleSaveData SaveData => (CrispyCrawvernJauntModuleSaveData) Instance._SaveData;

    /// <summary>
    /// Holds the speed from the most recent player update, for the next rain render.
    /// </summary>
    private Vector2 playerSpeed;

    public CrispyCrawvernJauntModule() {
        // The static Settings, Session and SaveData accessors depend on this being set.
        Instance = this;
        Logger.SetLogLevel(nameof(CrispyCrawvernJauntModule), LogLevel.Verbose);
    }

    public override void Load() {
        On.Celeste.RainFG.Render += RainRender;
        On.Celeste.Player.Update += OnPlayerUpdate;
        On.Celeste.LevelLoader.StartLevel += StartLevel;
        On.Celeste.SoundSource.Play += OnSoundPlay;
    }

    /// <summary>
    /// Removes every hook added in Load.
    /// </summary>
    public override void Unload() {
        On.Celeste.RainFG.Render -= RainRender;
        On.Celeste.Player.Update -= OnPlayerUpdate;
        On.Celeste.LevelLoader.StartLevel -= StartLevel;
        On.Celeste.SoundSource.Play -= OnSoundPlay;
    }

    private void StartLevel(On.Celeste.LevelLoader.orig_StartLevel orig, LevelLoader self) {
        // Recorded before orig so the name is already set once the level starts.
        currentMapName = self.Level.Session.MapData.Data.Name;
        orig(self);
    }

    private float CalculateAngle(float inputSpeed) {
        float maxAngle = MathF.PI / 4; // Maximum angle in radians
        // Linear with no clamp: speed 240 gives PI/4, -120 gives -PI/8, and 480 gives PI/2.
        return (inputSpeed / 240f) * maxAngle; // Angle increases proportionally with the input speed
    }

    private SoundSource OnSoundPlay(On.Celeste.SoundSource.orig_Play orig, SoundSource self, string path, string param = null, float value = 0) {
        // Logs the path, then plays the sound with its arguments unchanged.
        Logger.Log(nameof(CrispyCrawvernJauntModule), $"Sound played: {path}");
        return orig(self, path, param, value);
    }

    private void OnPlayerUpdate(On.Celeste.Player.orig_Update orig, Player self) {
        // orig runs first, so the cached speed reflects this frame's movement.
        orig(self);
        playerSpeed = self.Speed;
    }

    private void RainRender(On.Celeste.RainFG.orig_Render orig, RainFG self, Scene scene) {
        if (!IsCurrentMap) {
            orig(self, scene);
            return;
        }

        // If any fade factor is zero, nothing is drawn.
        if (self.Alpha <= 0f || self.visibleFade <= 0f || self.linearFade <= 0f)
            return;
        Color color = Calc.HexToColor("161933") * 0.5f * self.Alpha * self.linearFade * self.visibleFade;
        Camera camera = (scene as Level).Camera;
        for (int index = 0; index < self.particles.Length; ++index) {
            // PI/2 is straight down. At X speed 240 the rotation becomes PI/4.
            self.particles[index].Rotation = MathF.PI / 2 - CalculateAngle(playerSpeed.X);
            self.particles[index].Speed = Calc.AngleToVector(self.particles[index].Rotation,
                Calc.Range(Calc.Random, 200f, 600f));
            // Wraps positions into a 384 by 244 band shifted by 32 pixels, so X lands in [-32,
            // 352).
            Vector2 position = new(self.mod(self.particles[index].Position.X - camera.X - 32f, 384f) - 32f,
                self.mod(self.particles[index].Position.Y - camera.Y - 32f, 244f) - 32f);
            Draw.Pixel.DrawCentered(position, color, self.particles[index].Scale, self.particles[index].Rotation);
        }
    }
}

/// <summary>
/// Declares no members. It gives SettingsType a concrete type, as the two classes below do for
/// SessionType and SaveDataType.
/// </summary>
public class CrispyCrawvernJauntModuleSettings : EverestModuleSettings {

}

public class CrispyCrawvernJauntModuleSession : EverestModuleSession {

}

public class CrispyCrawvernJauntModuleSaveData : EverestModuleSaveData {
    
}
