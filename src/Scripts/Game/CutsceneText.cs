/*
 * Rewraps cutscene text so that existing line breaks become spaces and <NEWLINE> markers become
 * real breaks, then fits the text to its width.
 */
using UnityEngine;

public class CutsceneText : DCTextCtrl
{
    public override void ActualFitToWidth()
    {
        Width = Width;
        string wrappingText = Text;

        wrappingText = wrappingText.Replace('\n', ' ');
        wrappingText = wrappingText.Replace("<NEWLINE>", "\n");

        Text = wrappingText;
        
        FitToWidth(Width);
    }
}
