// Stand-in for the Xamarin.Forms.BehaviorValidationPack package (not served by any registry
// here): formats an entry's text by a mask as it is typed; X takes a typed character, any other
// mask character is put in as it is, and text longer than the mask is cut.
using System.Text;
using Xamarin.Forms;

namespace Xamarin.Forms.BehaviorValidationPack
{
    public class MaskedBehavior : Behavior<Entry>
    {
        public string Mask { get; set; } = "";

        protected override void OnAttachedTo(Entry entry)
        {
            entry.TextChanged += TextChanged;
            base.OnAttachedTo(entry);
        }

        protected override void OnDetachingFrom(Entry entry)
        {
            entry.TextChanged -= TextChanged;
            base.OnDetachingFrom(entry);
        }

        void TextChanged(object sender, TextChangedEventArgs e)
        {
            var entry = (Entry)sender;
            string masked = Apply(e.NewTextValue);
            if (masked != e.NewTextValue)
                entry.Text = masked;
        }

        string Apply(string text)
        {
            if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(Mask))
                return text;
            var result = new StringBuilder();
            int next = 0;
            foreach (char m in Mask)
            {
                if (next >= text.Length)
                    break;
                if (m == 'X')
                    result.Append(text[next++]);
                else
                {
                    result.Append(m);
                    if (text[next] == m)
                        next++;
                }
            }
            return result.ToString();
        }
    }
}
