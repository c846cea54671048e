// A plain stand-in for the game with Everest, Monocle and the On.Celeste hooks: only what the module uses.
// Nothing is rendered; Draw.Pixel records each draw.
using Microsoft.Xna.Framework;
using Monocle;

namespace Monocle {
    public class Scene { }

    public class Camera { public float X, Y; }

    public class MTexture {
        public readonly List<(Vector2 Position, Color Color, Vector2 Scale, float Rotation)> Draws = new();

        public void DrawCentered(Vector2 position, Color color, Vector2 scale, float rotation) =>
            Draws.Add((position, color, scale, rotation));
    }

    public static class Draw {
        public static readonly MTexture Pixel = new();
    }

    public static class Calc {
        public static readonly Random Random = new();

        public static Color HexToColor(string hex) =>
            new(Convert.ToInt32(hex[..2], 16), Convert.ToInt32(hex[2..4], 16), Convert.ToInt32(hex[4..6], 16));

        public static Vector2 AngleToVector(float angle, float length) =>
            new(MathF.Cos(angle) * length, MathF.Sin(angle) * length);

        public static float Range(this Random random, float min, float max) =>
            min + (float) random.NextDouble() * (max - min);
    }
}

namespace Celeste {
    public class AreaData { public string Name; }
    public class MapData { public AreaData Data; }
    public class Session { public MapData MapData; }

    public class Level : Scene {
        public Session Session;
        public Camera Camera;
    }

    public class LevelLoader {
        public Level Level;

        /// <summary>
        /// The original passed to the hook has an empty body in this stub, so nothing loads, unlike
        /// the game, where StartLevel begins the level.
        /// </summary>
        public void StartLevel() => On.Celeste.LevelLoader.StartLevel?.Invoke(_ => { }, this);
    }

    public class Player {
        public Vector2 Speed;

        /// <summary>
        /// With no hook, or when a hook calls the original, nothing runs here, unlike the game's
        /// Player.Update, which moves the player.
        /// </summary>
        public void Update() => On.Celeste.Player.Update?.Invoke(_ => { }, this);
    }

    public class SoundSource {
        /// <summary>
        /// The original returns self without playing any event, unlike the game, which plays the
        /// sound.
        /// </summary>
        public SoundSource Play(string path, string param = null, float value = 0) =>
            On.Celeste.SoundSource.Play?.Invoke((self, _, _, _) => self, this, path, param, value) ?? this;
    }

    public class RainFG {
        public struct Particle { public Vector2 Position, Speed, Scale; public float Rotation; }

        public float Alpha = 1, visibleFade = 1, linearFade = 1;
        public Particle[] particles;

        public float mod(float x, float m) => (x % m + m) % m;

        public void Render(Scene scene) {
            if (On.Celeste.RainFG.Render is { } hook)
                hook(GameRender, this, scene);
            else
                GameRender(this, scene);
        }

        /// <summary>
        /// Draws every particle plain white at its stored position, ignoring Alpha, the fades and
        /// the camera, unlike the game's rain.
        /// </summary>
        private static void GameRender(RainFG self, Scene scene) {
            foreach (Particle particle in self.particles)
                Draw.Pixel.DrawCentered(particle.Position, Color.White, particle.Scale, particle.Rotation);
        }
    }
}

namespace Celeste.Mod {
    public enum LogLevel { Verbose }

    public static class Logger {
        private static readonly Dictionary<string, LogLevel> levels = new();

        public static void SetLogLevel(string tag, LogLevel level) => levels[tag] = level;

        public static void Log(string tag, string message) {
            if (levels.TryGetValue(tag, out LogLevel level) && level == LogLevel.Verbose)
                Console.WriteLine($"[{tag}] {message}");
        }
    }

    public abstract class EverestModule {
        public EverestModuleSettings _Settings;
        public EverestModuleSession _Session;
        public EverestModuleSaveData _SaveData;
        public abstract Type SettingsType { get; }
        public abstract Type SessionType { get; }
        public abstract Type SaveDataType { get; }
        public abstract void Load();
        public abstract void Unload();
    }

    public class EverestModuleSettings { }
    public class EverestModuleSession { }
    public class EverestModuleSaveData { }
}

namespace On.Celeste {
    using Game = global::Celeste;

    public static class LevelLoader {
        public delegate void orig_StartLevel(Game.LevelLoader self);
        public delegate void hook_StartLevel(orig_StartLevel orig, Game.LevelLoader self);
        public static hook_StartLevel StartLevel;
    }

    public static class Player {
        public delegate void orig_Update(Game.Player self);
        public delegate void hook_Update(orig_Update orig, Game.Player self);
        public static hook_Update Update;
    }

    public static class SoundSource {
        public delegate Game.SoundSource orig_Play(Game.SoundSource self, string path, string param, float value);
        public delegate Game.SoundSource hook_Play(orig_Play orig, Game.SoundSource self, string path, string param, float value);
        public static hook_Play Play;
    }

    public static class RainFG {
        public delegate void orig_Render(Game.RainFG self, Scene scene);
        public delegate void hook_Render(orig_Render orig, Game.RainFG self, Scene scene);
        public static hook_Render Render;
    }
}
