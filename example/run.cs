/*
 * Runs the module through one pass of a stubbed level: it loads, starts the level, updates a
 * moving player, plays a sound and renders rain, then prints each recorded pixel draw and unloads.
 */
#:project ../src/CrispyCrawvernJaunt.csproj
// Does Everest's and the game's part: args are the map's name and the player's horizontal speed.
using Celeste;
using Celeste.Mod.CrispyCrawvernJaunt;
using Monocle;

CrispyCrawvernJauntModule module = new();
module.Load();
Level level = new() { Session = new() { MapData = new() { Data = new() { Name = args[0] } } }, Camera = new() { X = 400 } };
new LevelLoader { Level = level }.StartLevel();
new Player { Speed = new(float.Parse(args[1]), 0) }.Update();
new SoundSource().Play("event:/game/general/strawberry_get");
RainFG rain = new() { particles = new RainFG.Particle[3] };
for (int index = 0; index < rain.particles.Length; ++index)
    rain.particles[index] = new() { Position = new(10 + index * 500, 300 - index * 350), Scale = new(1, 8) };
rain.Render(level);
foreach (var draw in Draw.Pixel.Draws)
    Console.WriteLine(draw);
module.Unload();
