// Stand-in for the phone: the screen and the finger, from typed lines.
using ZenveRia.Phone;

// Takes the server and preferences path from the environment or from --server/--preferences pairs,
// starts the phone, then runs each typed command; the screen is printed after every command that
// is neither unknown nor failing.
var server = Environment.GetEnvironmentVariable("ZENVERIA_SERVER");
var preferences = Environment.GetEnvironmentVariable("ZENVERIA_PREFERENCES")
    ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".zenveria-phone", "preferences.json");
for (var i = 0; i + 1 < args.Length; i += 2)
{
    if (args[i] == "--server") server = args[i + 1];
    if (args[i] == "--preferences") preferences = args[i + 1];
}

var phone = Phone.Start(server, preferences);
Console.WriteLine(phone.Screen());
Console.WriteLine("commands: screen | tap N|TEXT | type N|NAME TEXT | pick N|NAME ITEM | back | network on|off | wait SECONDS | quit");
string line;
while ((line = Console.ReadLine()) != null)
{
    var parts = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
    if (parts.Length == 0) continue;
    try
    {
        switch (parts[0])
        {
            case "quit": return;
            case "screen": break;
            case "tap": phone.Tap(line.Trim()[4..].Trim()); break;
            case "type": phone.Type(parts[1], parts.Length > 2 ? parts[2] : ""); break;
            case "pick": phone.Pick(parts[1], parts[2]); break;
            case "back": phone.Back(); break;
            case "network": phone.Network(parts[1] == "on"); break;
            case "wait": Thread.Sleep(TimeSpan.FromSeconds(double.Parse(parts[1]))); phone.Settle(); break;
            default: Console.WriteLine($"unknown command: {parts[0]}"); continue;
        }
        Console.WriteLine(phone.Screen());
    }
    catch (Exception ex)
    {
        Console.WriteLine($"[phone] {ex.Message}");
    }
}
