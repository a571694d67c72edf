// The start: does the phone's part, starting the app on its main page and taking commands from
// standard input (see the README).
using Panda;
using WindowsPhone;

Emulator.Run(new App(), "/MainPage.xaml");
