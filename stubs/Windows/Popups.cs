// Stand-in for Windows.UI.Popups (UWP): a message dialog, shown by writing its message to standard output.
using System;
using System.Threading.Tasks;

namespace Windows.UI.Popups
{
    public sealed class MessageDialog
    {
        private string _content;

        public MessageDialog(string content)
        {
            this._content = content;
        }

        public Task ShowAsync()
        {
            return Console.Out.WriteLineAsync(this._content);
        }
    }
}
