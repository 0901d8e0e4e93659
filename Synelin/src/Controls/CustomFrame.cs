/*
 * Adds no members to Frame; only its distinct type sets it apart.
 */
using Xamarin.Forms;

namespace Synelin.Controls
{
    public class CustomFrame : Frame
    {
       
    }
}
