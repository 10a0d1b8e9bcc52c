// Stand-in for the app's REST server: answers every route the app's services call, from seed.json,
// keeping its state (profiles, bookmarks, lifestyle plans) in memory.
using ZenveRia.Server;

var app = ServerApp.Build(args);
app.Run();
