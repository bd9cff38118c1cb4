// Stand-in for DOTween (Demigiant), not DOTween: the tween factory and the driver that steps the
// live tweens once a frame, on scaled or unscaled time.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        private static readonly List<Tween> ms_Tweens = new List<Tween>();
        private static DOTweenComponent ms_Driver;

        /// <summary>
        /// Tweens a float from the getter's value when the tween starts (after its delay) to endValue.
        /// </summary>
        public static TweenerCore<float> To(Core.DOGetter<float> getter, Core.DOSetter<float> setter, float endValue, float duration)
        {
            return To(null, getter, setter, endValue, duration, Lerp);
        }

        /// <summary>
        /// Tweens a colour, as the float overload.
        /// </summary>
        public static TweenerCore<Color> To(Core.DOGetter<Color> getter, Core.DOSetter<Color> setter, Color endValue, float duration)
        {
            return To(null, getter, setter, endValue, duration, Color.LerpUnclamped);
        }

        /// <summary>
        /// A tween of the target's value, stepped by the driver; lerp gives the value at a point.
        /// </summary>
        internal static TweenerCore<T> To<T>(Object target, Core.DOGetter<T> getter, Core.DOSetter<T> setter, T endValue, float duration, System.Func<T, T, float, T> lerp)
        {
            return Add(new TweenerCore<T>(getter, setter, endValue, duration, lerp) { m_Target = target });
        }

        internal static float Lerp(float a, float b, float t) => a + (b - a) * t;

        /// <summary>
        /// A new empty sequence, stepped by the driver.
        /// </summary>
        public static Sequence Sequence() => Add(new Sequence());

        /// <summary>
        /// Kills the live tweens whose target is the given object, without calling OnComplete, and
        /// returns how many.
        /// </summary>
        public static int Kill(object targetOrId)
        {
            var killed = ms_Tweens.FindAll(t => t.m_IsActive && Equals(t.m_Target, targetOrId));
            killed.ForEach(t => t.Kill());
            return killed.Count;
        }

        /// <summary>
        /// Takes a tween off the driver, for a sequence that steps it.
        /// </summary>
        internal static void Nest(Tween tween) => ms_Tweens.Remove(tween);

        /// <summary>
        /// Hands a new tween to the driver, which the first tween of a player run creates.
        /// </summary>
        internal static T Add<T>(T tween) where T : Tween
        {
            if (ms_Driver == null)
            {
                var go = new GameObject("[DOTween]");
                Object.DontDestroyOnLoad(go);
                ms_Driver = go.AddComponent<DOTweenComponent>();
                ms_Tweens.Clear();
            }
            ms_Tweens.Add(tween);
            return tween;
        }

        /// <summary>
        /// Steps the tweens live at the start of the frame in creation order, then drops the
        /// finished and killed ones.
        /// </summary>
        internal static void Update()
        {
            foreach (var tween in ms_Tweens.ToArray())
            {
                tween.Step(tween.m_IsIndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime);
            }
            ms_Tweens.RemoveAll(t => !t.m_IsActive);
        }
    }

    /// <summary>
    /// The driver's hidden behaviour, as DOTween's own.
    /// </summary>
    internal sealed class DOTweenComponent : MonoBehaviour
    {
        private void Update() => DOTween.Update();
    }
}
