// Stand-in for a phone (the host's part): starts the app, prints the screen, and runs the commands of
// DESIGN.md read from stdin, printing the screen after each.
using System;
using LantaZa.Device;

var phone = new Phone();
Console.WriteLine(phone.Start());
string line;
while ((line = Console.ReadLine()) != null)
{
    line = line.Trim();
    if (line.Length == 0) continue;
    if (line == "quit") break;
    Console.WriteLine("> " + line);
    try
    {
        Console.WriteLine(phone.Run(line));
    }
    catch (Exception e)
    {
        Console.WriteLine("error: " + (e.InnerException ?? e).Message);
    }
}
