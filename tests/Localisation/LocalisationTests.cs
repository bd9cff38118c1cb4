/*
 * Drives the localisation components the way a scene would. Managers and localised components are
 * built on inactive GameObjects so that their serialised fields are filled before Unity enables
 * them. The g_language console variable, set through Run, switches the language. Each test checks
 * what follows from the switch: displayed text, active objects, fonts and the LanguageChanged
 * event. The database tests use the asset under Resources directly, and the dev manager tests read
 * id/text lines from TextAssets.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Scaffold.Console;
using Scaffold.Localisation;
using TMPro;
using UnityEngine;
using Xunit;

namespace Scaffold.Tests
{
    public class LocalisationTests : PlayerTest
    {

        public LocalisationTests()
        {
            // The console variable manager and console are needed because the tests change
            // language with "set g_language ..." instead of calling the manager.
            Create("Console", typeof(CVarManager), typeof(ConsoleManager));
        }

        /// <summary>
        /// A manager of the given type, its serialised field set as the scene does; the
        /// LocalisationManager gets the database in Resources (en source, fr result).
        /// </summary>
        private static ILocalisationManager Manager(string type = "LocalisationManager", string field = "m_Database", object value = null)
        {
            var go = Create("Localisation");
            // Components added to an inactive GameObject run Awake and OnEnable only on
            // activation, so the field set below is in place when the manager starts.
            go.SetActive(false);
            var manager = Add(go, "Scaffold.Localisation." + type);
            // With no value given, the default manager is pointed at the Resources database; the
            // dev manager passes its file list here instead.
            Player.SetField(manager, field, value ?? Resources.Load<LocalisationDatabase>("Localisation/Database"));
            go.SetActive(true);
            return (ILocalisationManager)manager;
        }

        private static LocalisedText Text(string id)
        {
            // LocalisedText sits beside a TextMeshProUGUI on the same object; its id is set after
            // creation, so each test calls Frames() before reading Text.
            var text = Create("Text", typeof(TextMeshProUGUI), typeof(LocalisedText)).GetComponent<LocalisedText>();
            Player.SetField(text, "m_ID", id);
            return text;
        }

        /// <summary>
        /// A private serialised struct of the owner type, filled field by field.
        /// </summary>
        private static Array Structs(Type owner, string type, params object[] nameValues)
        {
            // Nested types are looked up with the CLR "Outer+Inner" form; passing true makes a
            // misspelt type name throw instead of returning null.
            var value = Activator.CreateInstance(owner.Assembly.GetType(owner.FullName + "+" + type, true));
            // nameValues alternates field name and value, so ("m_Language", "fr", "m_Fonts", x)
            // sets two fields; an odd count would index past the end.
            for (int i = 0; i < nameValues.Length; i += 2)
            {
                Player.SetField(value, (string)nameValues[i], nameValues[i + 1]);
            }
            // The struct is returned in a one-element array of its exact type so it can be
            // assigned to a field declared as an array of that struct.
            var array = Array.CreateInstance(value.GetType(), 1);
            array.SetValue(value, 0);
            return array;
        }

        [Fact]
        public void LanguageCVarSwitchesLocalisedText()
        {
            var manager = Manager();
            var title = Text("menu.title");
            var changes = new List<string>();
            manager.LanguageChanged += changes.Add;
            // One frame lets the manager and the text initialise before the tag is set.
            Frames();
            title.SetTag("{name}", "Ann");
            Assert.Equal("Welcome, Ann!", title.Text);

            // The text is checked straight after the command, with no Frames(), so the switch has
            // to update LocalisedText at once.
            Run("set g_language fr");

            Assert.Equal("Bienvenue, Ann !", title.Text);
            Assert.Equal(new[] { "fr" }, changes);
            Assert.True(manager.TryGetText("menu.play", out string play));
            Assert.Equal("Jouer", play);
            // An explicit language id reads that language's text whatever the current language is.
            Assert.Equal("Play", manager.GetText("menu.play", "en"));
        }

        [Fact]
        public void UnknownIdsFallBack()
        {
            var manager = Manager();
            var missing = Text("menu.none");
            Frames();
            // An id with no entry is displayed as the id itself.
            Assert.Equal("menu.none", missing.Text);
            Assert.False(manager.TryGetText("menu.none", out _));

            // The pipe runs two commands in turn; after an unlisted language the default manager
            // reports "en", not the "fr" set just before.
            Run("set g_language fr | set g_language xx");

            Assert.Equal("en", manager.LanguageId);
        }

        [Fact]
        public void LocalisedObjectAndFontFollowTheLanguage()
        {
            var font = ScriptableObject.CreateInstance<TMP_FontAsset>();
            var frFont = ScriptableObject.CreateInstance<TMP_FontAsset>();
            var manager = Manager();
            // Gives "fr" one LanguageFonts entry: a single default ReplacementFont, and a default
            // FontAndMaterial using frFont, taken out of its one-element array with GetValue(0).
            Player.SetField(manager, "m_Fonts", Structs(manager.GetType(), "LanguageFonts", "m_Language", "fr", "m_Fonts", Structs(manager.GetType(), "ReplacementFont"), "m_Default",
                Structs(manager.GetType(), "FontAndMaterial", "m_Font", frFont).GetValue(0)));
            var text = Create("Text", typeof(TextMeshProUGUI), typeof(LocalisedFont)).GetComponent<TMP_Text>();
            text.font = font;
            var any = Create("Any");
            var fr = Create("Fr");
            var localised = Create("Localised");
            // Kept inactive until its default and per-language objects are assigned.
            localised.SetActive(false);
            Player.SetField(localised.AddComponent<LocalisedGameObject>(), "m_DefaultObject", any);
            Player.SetField(localised.GetComponent<LocalisedGameObject>(), "m_LocalisedObjects", Structs(typeof(LocalisedGameObject), "ObjectInfo", "m_Object", fr, "m_Language", "fr"));
            localised.SetActive(true);
            Frames();
            Assert.True(any.activeSelf);
            Assert.False(fr.activeSelf);
            // Under "en", no replacement applies, so the text keeps the font it was given.
            Assert.Same(font, text.font);

            Run("set g_language fr");

            Assert.False(any.activeSelf);
            Assert.True(fr.activeSelf);
            Assert.Same(frFont, text.font);
        }

        [Fact]
        public void DatabaseLoadsOnlyListedResultLanguages()
        {
            var database = Resources.Load<LocalisationDatabase>("Localisation/Database");
            // Only "en" and "fr" are listed, so loading "de" fails; "fr" starts unloaded, which
            // makes its lookup return null.
            Assert.Equal(new[] { "en", "fr" }, database.LanguageIds);
            Assert.True(database.IsLoaded("en"));
            Assert.False(database.Load("de"));
            Assert.Null(database.GetText("menu.play", "fr"));

            Assert.True(database.Load("fr"));
            Assert.Equal("Jouer", database.GetText("menu.play", "fr"));
            Assert.True(database.Unload("fr"));
            Assert.False(database.IsLoaded("fr"));
            database.LoadAll();
            Assert.True(database.IsLoaded("fr"));
            database.UnloadAll();
            Assert.False(database.IsLoaded("fr"));
        }

        [Fact]
        public void DevManagerReadsIdTextLines()
        {
            // The first file mixes "#" and "//" comment lines, several spaces between id and text,
            // a CRLF ending, an id with no text and an indented line.
            var manager = Manager("DevLocalisationManager", "m_Files", new List<TextAsset>
            {
                new TextAsset("# note\n// note\nmenu.play   Play game\r\nidonly\n  menu.quit Quit\n"),
                new TextAsset("menu.play Start"),
            });
            // The second file's "menu.play" replaces the first one's, and the "de" language
            // argument does not change which text comes back.
            Assert.Equal("Start", manager.GetText("menu.play", "de"));
            Assert.Equal("Quit", manager.GetText("menu.quit"));
            // Lines with no text after the id, and comment lines, add no entry.
            Assert.False(manager.TryGetText("idonly", out _) || manager.TryGetText("#", out _) || manager.TryGetText("//", out _));
            Frames();

            Run("set g_language fr | set g_language xx");

            // For the dev manager, the failed "xx" leaves "fr" in place, which is the reverse of
            // the default manager's result above.
            Assert.Equal("fr", manager.LanguageId);
        }
    }
}
