// The start: builds the scene from the options, starts the engine's loop, then runs the commands read
// from standard input, one a line (see README.md).
var scene = new Scene(args);
string line;
while ((line = System.Console.ReadLine()) != null)
    scene.Command(line);
