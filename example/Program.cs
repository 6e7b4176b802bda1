// The start: the phone's part and no more. It launches the app through the phone stand-in, says which
// page the app opened, and closes the app as the phone does.
using System;
using Metroclass;
using Microsoft.Phone;

var app = PhoneHost.Launch<App>();
Console.WriteLine("Metroclass opened " + app.RootFrame.Content.GetType().Name);
PhoneHost.Close();
