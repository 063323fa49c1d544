// The host's part and no more: loads the plugin as BepInEx does, builds the creature table as the game
// does at its start, spawns one Reaper Lizard into a small arena room and runs it for a few hundred frames.
using System;
using BepInEx.Bootstrap;
using ReaperLizard;

Chainloader.LoadPlugins(typeof(EnumExt_ReaperLizard).Assembly);
StaticWorld.InitStaticWorld();

CreatureTemplate template = StaticWorld.GetCreatureTemplate(EnumExt_ReaperLizard.ReaperLizard);
Console.WriteLine("Reaper Lizard template: slot " + (int)EnumExt_ReaperLizard.ReaperLizard + ", named " + template.name);

RainWorldGame game = new RainWorldGame(true);
Room room = new Room(game, 0,
    "##############################",
    "#............................#",
    "#.....|..........#...........#",
    "#/....|.........###..........#",
    "##############################");
game.cameras[0].room = room;

AbstractCreature abstractLizard = new AbstractCreature(new World(game), template, new WorldCoordinate(0, 3, 1, -1), new EntityID(7));
abstractLizard.Realize();
ReapingLizard lizard = (ReapingLizard)abstractLizard.realizedCreature;
room.AddObject(lizard);
Console.WriteLine("Spawned a " + lizard.GetType().Name + " with colour " + lizard.effectColor);

string last = null;
for (int frame = 0; frame < 300; frame++)
{
    game.Update();
    string now = "behaviour " + lizard.AI.behavior + ", shadow mode " + lizard.shadowMode + ", at tile " + abstractLizard.pos.x + "," + abstractLizard.pos.y + ", lurk tile " + lizard.AI.lurkTracker.lurkPosition.x + "," + lizard.AI.lurkTracker.lurkPosition.y;
    if (now != last)
    {
        Console.WriteLine("frame " + frame + ": " + now);
        last = now;
    }
}
Console.WriteLine("Sounds played: " + string.Join(", ", room.playedSounds));
