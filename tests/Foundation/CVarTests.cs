/*
 * Tests the console-variable registry. Each test gets a Globals object carrying a CVarManager,
 * looks up the registry through Services, and registers typed variables owned by that object. The
 * tests cover which registrations are refused, removal scoped to the owner, parsing text into each
 * variable's type, and how a listener component reports changes through its Sync override. They
 * also cover what the listener does when it attaches before or after its variable exists.
 */
using System.Collections.Generic;
using Scaffold.Console;
using UnityEngine;
using Xunit;

namespace Scaffold.Tests
{
    public class CVarTests : PlayerTest
    {
        private readonly GameObject m_Owner;
        private readonly ICVarManager m_CVars;

        public CVarTests()
        {
            m_Owner = Create("Globals", typeof(CVarManager));
            m_CVars = Services.Get<ICVarManager>();
        }

        /// <summary>
        /// Records each Sync as "id:old&gt;new"; a null variable gives an empty id, so a sync
        /// without a variable reads ":&gt;".
        /// </summary>
        private sealed class Listener : CVarListener
        {
            public readonly List<string> m_Syncs = new List<string>();

            protected override void Sync(ICVar var, string oldValue, string newValue) => m_Syncs.Add($"{var?.Id}:{oldValue}>{newValue}");
        }

        private Listener Listen(string id)
        {
            var listener = Create("Listener").AddComponent<Listener>();
            // The private serialised id is written by reflection before any frame runs, so the
            // listener already has it when it first attaches.
            Player.SetField(listener, "m_CVarId", id);
            return listener;
        }

        [Fact]
        public void Register_RejectsNullOwnerEmptyIdAndDuplicate()
        {
            var first = new IntCVar("i", m_Owner, "", 1);
            Assert.True(m_CVars.Register(first));
            Assert.False(m_CVars.Register(new IntCVar("i", m_Owner, "", 2)));
            // A whitespace-only id is refused like an empty one, and the next line refuses a null
            // owner; only the first "i" is listed afterwards.
            Assert.False(m_CVars.Register(new IntCVar(" ", m_Owner, "", 3)));
            Assert.False(m_CVars.Register(new IntCVar("n", null, "", 4)));
            Assert.Same(first, m_CVars.GetCVar("i"));
            Assert.Equal(new[] { "i" }, m_CVars.AllIds);
        }

        [Fact]
        public void Unregister_OnlyByOwner_UnregisterAllOnlyTheOwners()
        {
            var other = Create("Other");
            m_CVars.Register(new IntCVar("a", m_Owner, "", 0));
            m_CVars.Register(new IntCVar("b", other, "", 0));
            m_CVars.Register(new IntCVar("c", other, "", 0));

            // Unregister matches on the owner as well as the id, so "other" cannot remove "a",
            // which m_Owner owns.
            m_CVars.Unregister(other, "a");
            Assert.NotNull(m_CVars.GetCVar("a"));
            m_CVars.UnregisterAll(other);
            Assert.Equal(new[] { "a" }, m_CVars.AllIds);
            m_CVars.Unregister(m_Owner, "a");
            Assert.Empty(m_CVars.AllIds);
        }

        [Fact]
        public void SetValue_ParsesByType_BadTextKeepsValue()
        {
            var b = new BoolCVar("b", m_Owner, "", false);
            var i = new IntCVar("i", m_Owner, "", 0);
            var v = new Vector2IntCVar("v", m_Owner, "", Vector2Int.zero);
            m_CVars.Register(b);
            m_CVars.Register(i);
            m_CVars.Register(v);

            Assert.True(m_CVars.SetValue("b", "TRUE") && m_CVars.SetValue("i", "-7") && m_CVars.SetValue("v", "3,-4"));
            Assert.True(m_CVars.TryGetValue("v", out var text));
            Assert.Equal((true, -7, "3,-4"), (b.Value, i.Value, text));

            // Assert.False on this || chain needs every call to return false, and no call stops
            // the chain early. Each failed parse must also leave the value as it was, which the
            // next line checks.
            Assert.False(m_CVars.SetValue("b", "yes") || m_CVars.SetValue("i", "1.5") || m_CVars.SetValue("v", "1,2,3") || m_CVars.SetValue("nosuch", "1"));
            Assert.Equal((true, -7, new Vector2Int(3, -4)), (b.Value, i.Value, v.Value));
        }

        [Fact]
        public void Listener_SyncsOnAttach_FirstChangeSeesInitialValueAsOld()
        {
            var cvar = new FloatCVar("f", m_Owner, "", 1f);
            m_CVars.Register(cvar);
            var listener = Listen("f");
            Frames();

            // The expected list has no entry for 2.001f, nor for 3f, which is set after the
            // listener is destroyed.
            cvar.Value = 2f;
            cvar.Value = 2.001f;
            UnityEngine.Object.Destroy(listener);
            Frames();
            cvar.Value = 3f;
            // The first entry comes from attaching, with an empty old value; the first real change
            // then reports the initial 1 as its old value.
            Assert.Equal(new[] { $"f:>{1f:F}", $"f:{1f:F}>{2f:F}" }, listener.m_Syncs);
        }

        [Fact]
        public void Listener_RetriesOnceAFrameLater()
        {
            // The listener attaches to an id that is not registered yet. Its first sync gets no
            // variable (":>"); one frame later it tries once more and finds "late" with value 7.
            var listener = Listen("late");
            Frames();
            m_CVars.Register(new IntCVar("late", m_Owner, "", 7));
            Frames();
            Assert.Equal(new[] { ":>", "late:>7" }, listener.m_Syncs);
        }
    }
}
