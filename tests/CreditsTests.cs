/*
 * Opens the credits through the menu and checks their layout arithmetic: each section must be
 * centred under the running bottom edge of the sections above it, and the scroll length must equal
 * the summed heights and gaps. The texts on screen are then matched, in order, against the text
 * sections. A second test checks that a language lookup falls back to the key itself.
 */
using System.Linq;
using Evmevan;
using UnityEngine;
using Xunit;

public class CreditsTests
{
    [Fact]
    public void CreditsFromTheMenuStackTheirSectionsDownwardsAndScrollOverAllOfThem()
    {
        GameSession.Start();
        GameSession.Tap("GameManager/uiManager/menuButton");
        GameSession.Tap("PopUpManager/MENU/creditsButton");
        GameSession.Wait(0.1f);
        CreditsPopUp popUp = ((MenuPopUp)PopUpManager.Instance.GetPopUp(PopUpManager.PopUpType.MENU)).creditsPopUp;

        // One text row's height is the measured height of a single glyph from the prefab, so the
        // expectations follow the font and not a fixed number.
        float line = popUp.creditsNameTextMeshPrefab.GetMeshDimensionsForString("A").y;
        // Each entry gives the text shown, or the clone name for a logo, with the section's height
        // and the gap that follows it; the logos use fixed heights.
        var expected = new (string shown, float height, float spaceAfter)[]
        {
            ("GameLogo(Clone)", 148, 10), ("www.gamestudio.example", line, 10), ("v1.4.2", line, 50),
            ("Programming", line, 18), ("Ada Park", line, 8), ("Ben Ortiz", line, 50),
            ("Art", line, 18), ("Cleo Marsh", line, 50),
            ("Special Thanks", line, 18), ("Dan Weller", line, 8), ("Eve Novak", line, 100),
            ("StudioLogo(Clone)", 190, 20),
        };
        // The scrollable area is a child of the layout but not a section, so it is filtered out;
        // the child order must match the expected order.
        Transform[] sections = popUp.autoLayout.transform.Cast<Transform>().Where(child => child.name != "scrollableArea").ToArray();
        Assert.Equal(expected.Length, sections.Length);
        float top = 0f;
        for (int i = 0; i < sections.Length; i++)
        {
            tk2dTextMesh textMesh = sections[i].GetComponent<tk2dTextMesh>();
            Assert.Equal(expected[i].shown, textMesh != null ? textMesh.text : sections[i].name);
            // Each section is centred below the running top, negated. For example, the first logo
            // gives y = -(0 + 148/2) = -74, and the next text gives -(158 + line/2), since top is
            // then 148 + 10.
            Assert.Equal(-(top + expected[i].height / 2f), sections[i].localPosition.y);
            top += expected[i].height + expected[i].spaceAfter;
        }
        // The final top includes the 20 gap after the last logo, and the scroll length must
        // include it too.
        Assert.Equal(top, popUp.autoLayout.scrollableArea.ContentLength);

        // Keeps only the screen lines under the credits layout and takes the text between their
        // first pair of double quotes.
        string[] shownTexts = GameSession.Screen.Split('\n').Where(l => l.StartsWith("PopUpManager/MENU/creditsPopUp/autoLayout/")).Select(l => l.Split('"')[1]).ToArray();
        // Logos show no text, so their clone-named entries are dropped before the in-order
        // comparison.
        Assert.Equal(expected.Select(e => e.shown).Where(s => !s.EndsWith("(Clone)")), shownTexts);
        Assert.Equal(0, EngineLoop.ExceptionCount);
    }

    [Fact]
    public void LanguageGivesTheSheetsTextOrTheKeyItself()
    {
        Assert.Equal("Special Thanks", Language.Get("ui_popup_credits_title_specialthanks", "Game"));
        Assert.Equal("ui_popup_credits_no_such_key", Language.Get("ui_popup_credits_no_such_key", "Game"));
    }
}
