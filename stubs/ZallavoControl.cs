// Stand-in for ZallavoControl, the maker's UI controls: the message dialog, which writes its text
// to standard error instead of showing a window.
using System;

namespace ZallavoControl.Controls
{
    public static class MessageBox
    {
        public static void Show(string text)
        {
            Console.Error.WriteLine(text);
        }
    }
}
