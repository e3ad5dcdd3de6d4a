// Stand-in for the app's two remote functions: serves them at the address given (by default
// http://127.0.0.1:7071) and writes outbox.txt and usage.log into the folder given (by default
// the temp folder), until it is stopped.
using System;
using System.IO;
using System.Threading;

var url = args.Length > 0 ? args[0] : "http://127.0.0.1:7071";
var folder = args.Length > 1 ? args[1] : Path.GetTempPath();
Directory.CreateDirectory(folder);
using var server = new Functions.Server(url, folder);
Console.WriteLine($"Functions at {url}; outbox {server.Outbox}; usage log {server.UsageLog}");
Thread.Sleep(Timeout.Infinite);
