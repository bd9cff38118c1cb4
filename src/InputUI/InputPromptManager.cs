/*
 * Tracks which input actions should show on-screen prompts by keeping a set of action and owner
 * pairs, so several owners can ask for the same action and it stays listed until each of them
 * removes it. Add and Remove overloads skip null input and update the pair set through internal
 * helpers, which mark it dirty only when it really changed. SyncIfDirty then rebuilds the distinct
 * action set and raises Changed. The component registers itself as the IInputPromptManager service
 * in Awake and unregisters in OnDestroy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Scaffold.Input;
using UnityEngine;
using UnityEngine.InputSystem;

namespace Scaffold.InputUI
{
    public class InputPromptManager : MonoBehaviour, IInputPromptManager
    {
        /// <summary>
        /// Equality and hashing cover both fields, so the HashSet holds one entry per action and
        /// owner pair and a repeated Add counts once.
        /// </summary>
        private struct Registration : IEquatable<Registration>
        {
            public InputAction Action;
            public object      Owner;

            public bool Equals(Registration other) =>
                Equals(Action, other.Action) && Equals(Owner, other.Owner);

            public override bool Equals(object obj) =>
                obj is Registration other && Equals(other);

            public override int GetHashCode() =>
                HashCode.Combine(Action, Owner);

            public static bool operator ==(Registration left, Registration right) => left.Equals(right);
            public static bool operator !=(Registration left, Registration right) => !left.Equals(right);
        }

        private readonly HashSet<Registration>  m_Registrations = new();
        /// <summary>
        /// Cache of the distinct actions across all registrations, rebuilt only in SyncIfDirty and
        /// never edited directly.
        /// </summary>
        private readonly HashSet<InputAction>    m_Prompts       = new();
        /// <summary>
        /// Set by the internal helpers when registrations change and cleared by SyncIfDirty, so a
        /// batch of edits leads to one rebuild.
        /// </summary>
        private          bool                    m_IsDirty       = false;

        protected void Awake()
        {
            Services.Register<IInputPromptManager>(this);
        }

        protected void OnDestroy()
        {
            Services.Unregister<IInputPromptManager>(this);
        }

        public IEnumerable<InputAction> AllPrompts
        {
            // Returns the internal set itself rather than a copy, so its contents change on the
            // next sync.
            get { return m_Prompts; }
        }

        public bool IsRegistered(InputAction action)
        {
            if (action == null)
                return false;

            return m_Prompts.Contains(action);
        }

        /// <summary>
        /// A prompt is visible only when the action is enabled and at least one owner still holds
        /// it.
        /// </summary>
        public bool IsVisible(InputAction action)
        {
            if (action == null)
                return false;

            return action.enabled && IsRegistered(action);
        }

        public void Add(IEnumerable<InputActionRef> actions, object owner)
        {
            if (actions == null)
                return;

            if (owner == null)
                return;

            // Maps each ref to its action and defers to the action overload, which skips nulls and
            // performs the single sync.
            Add(actions: actions.Select(a => a.Action), owner);
        }

        public void Add(IEnumerable<InputAction> actions, object owner)
        {
            if (actions == null)
                return;

            if (owner == null)
                return;

            foreach (var action in actions)
            {
                if (action == null)
                    continue;

                AddInternal(action, owner);
            }
            // Syncing after the loop rather than per action makes Changed fire at most once per
            // batch.
            SyncIfDirty();
        }

        public void Add(InputAction action, object owner)
        {
            if (action == null)
                return;

            if (owner == null)
                return;

            AddInternal(action, owner);
            SyncIfDirty();
        }

        public void Remove(IEnumerable<InputActionRef> actions, object owner)
        {
            if (actions == null)
                return;

            if (owner == null)
                return;

            Remove(actions: actions.Select(a => a.Action), owner);
            SyncIfDirty();
        }

        public void Remove(IEnumerable<InputAction> actions, object owner)
        {
            if (actions == null)
                return;

            if (owner == null)
                return;

            foreach (var action in actions)
            {
                if (action == null)
                    continue;

                // The owner is typed as object here, so == compares it by reference.
                RemoveInternal(predicate: r => r.Action == action && r.Owner == owner);
            }
            SyncIfDirty();
        }

        public void Remove(InputAction action, object owner)
        {
            if (owner == null)
                return;

            RemoveInternal(action, owner);
            SyncIfDirty();
        }

        public void RemoveAll(object owner)
        {
            if (owner == null)
                return;

            RemoveInternal(predicate: r => r.Owner == owner);
            SyncIfDirty();
        }

        private void AddInternal(InputAction action, object owner)
        {
            var registration = new Registration
            {
                Action = action,
                Owner  = owner,
            };

            // HashSet.Add returns false for a pair already present, and |= keeps an earlier true
            // from the same batch.
            m_IsDirty |= m_Registrations.Add(registration);
        }

        private void RemoveInternal(InputAction action, object owner)
        {
            var registration = new Registration
            {
                Action = action,
                Owner  = owner,
            };

            m_IsDirty |= m_Registrations.Remove(registration);
        }

        private void RemoveInternal(Predicate<Registration> predicate)
        {
            // RemoveWhere returns how many entries it dropped, so only a nonzero count marks the
            // set dirty.
            m_IsDirty |= m_Registrations.RemoveWhere(predicate) > 0;
        }

        private void SyncIfDirty()
        {
            if (m_IsDirty)
            {
                // If owners X and Y both hold action A, removing X leaves Y's pair, so the rebuild
                // keeps A; once Y is removed too, A drops out.
                m_Prompts.Clear();
                foreach (var registration in m_Registrations)
                    m_Prompts.Add(registration.Action);
                m_IsDirty = false;
                // Raised after the flag is reset and the set rebuilt, so handlers reading
                // AllPrompts see the new contents.
                Changed?.Invoke();
            }
        }

        public event Action Changed;
    }
}
