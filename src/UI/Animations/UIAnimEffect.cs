#define SCAFFOLD_LOG_WARNING

namespace Scaffold.UI.Animations
{
    using System;
    using DG.Tweening;
    using UnityEngine;
    using UnityEngine.UI;
    using Object = UnityEngine.Object;
    using Scaffold;

    /// <summary>
    /// Holds details about a UI animation effect 
    /// that can be played using a DOTween sequence.
    /// Each effect will change a specify type of UI property on a target.
    /// </summary>
    [Serializable]
    public class UIAnimEffect
    {
        // Serialized fields
        [SerializeField] private AnimTypes m_Type;           // The type of animation.
        [SerializeField] private Object m_Target;            // The target of the animation.
        [SerializeField] private float m_Delay;              // The amount of time before this animation starts.
        [SerializeField] private float m_Duration;           // The duration of the effect.
        [SerializeField] private Ease m_Ease;                // The ease of the animation.
        [SerializeField] private bool m_BoolParameter;       // The target state for a Bool-property animation (Enable/disable, etc).
        [SerializeField] private float m_FloatParameter;     // The target state for a Float-property animation (Alpha, etc).
        [SerializeField] private Color m_ColourParameter;    // The target state for a Colour-property animation (Colour, etc).
        [SerializeField] private Vector3 m_Vector3Parameter; // The target state for a Vector3-property animation (Position, Rotation, etc).
        [SerializeField] private string m_StringParameter;   // The target state for a String-property animation (Animation, etc).
        [SerializeField] private Rect m_RectParameter;       // The target state for a Rect-property animation (AnchorRect, etc).
        
        //--------------------------------------------------//

        /// <summary>
        /// The various types of animations.
        /// </summary>
        public enum AnimTypes
        {
            None,              // No animation.
            Activate,          // Enable or disable a gameobject or component.
            Move,              // Change position.
            Rotate,            // Change rotation.
            Scale,             // Change scale.
            Size,              // Change RectTransform's sizeDelta.
            Fade,              // Change alpha of a CanvasGroup or a UI Graphic.
            Colour,            // Change the colour of a UI Graphic.
            Interactable,      // Make the CanvasGroup or Selectable interactable or not.
            BlocksRaycasts,    // Make the CanvasGroup block raycasts.
            Showable,          // Show or hide the target UIShowable.
            Animation,         // Play an animation or action on the target UIAnimations.
            Select,            // Select the UISelectable on the target.
            AnchorRect,        // Change the position and size of the target.
            Colour0,           // Change the colour of a the first UIColourable on the target.
            Colour1,           // Change the colour of a the second UIColourable on the target.
            Colour2,           // Change the colour of a the third UIColourable on the target.
            Colour3            // Change the colour of a the fourth UIColourable on the target.
        }

        //--------------------------------------------------//

        #region Public Functions

        /// <summary>
        /// Adds the effect, using the specified delay and ease, to the given sequence. 
        /// If no sequence is given then the effect is played immediately as a single step.
        /// </summary>
        public void Play(Sequence sequence, Object context)
        {
            // Play various types of animations.
            switch (m_Type)
            {
                case AnimTypes.None:
                    break;

                case AnimTypes.Activate:
                    PlayActivate(sequence, context);
                    break;

                case AnimTypes.Move:
                    PlayMove(sequence, context);
                    break;

                case AnimTypes.Rotate:
                    PlayRotate(sequence, context);
                    break;

                case AnimTypes.Scale:
                    PlayScale(sequence, context);
                    break;

                case AnimTypes.Size:
                    PlaySize(sequence, context);
                    break;

                case AnimTypes.Fade:
                    PlayFade(sequence, context);
                    break;

                case AnimTypes.Colour:
                    PlayColour(sequence, context);
                    break;

                case AnimTypes.Interactable:
                    PlayInteractable(sequence, context);
                    break;

                case AnimTypes.BlocksRaycasts:
                    PlayBlocksRaycasts(sequence, context);
                    break;

                case AnimTypes.Showable:
                    PlayShowable(sequence, context);
                    break;

                case AnimTypes.Animation:
                    PlayAnimation(sequence, context);
                    break;

                case AnimTypes.Select:
                    PlaySelect(sequence, context);
                    break;

                case AnimTypes.AnchorRect:
                    PlayAnchorRect(sequence, context);
                    break;

                case AnimTypes.Colour0:
                    PlayColour(sequence, context, 0);
                    break;

                case AnimTypes.Colour1:
                    PlayColour(sequence, context, 1);
                    break;

                case AnimTypes.Colour2:
                    PlayColour(sequence, context, 2);
                    break;

                case AnimTypes.Colour3:
                    PlayColour(sequence, context, 3);
                    break;

                // Unknown animation type.
                default:
                    // Any value outside the enum, such as a bad serialized int, throws here.
                    // ToString falls back to "None" instead.
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Determines whether the effect has a duration.
        /// </summary>
        public bool HasDuration
        {
            // Only tweened types count their duration. Callback and instant types take effect at
            // their delay alone.
            get
            {
                switch (m_Type)
                {
                    case AnimTypes.Move:
                    case AnimTypes.Rotate:
                    case AnimTypes.Scale:
                    case AnimTypes.Size:
                    case AnimTypes.Fade:
                    case AnimTypes.Colour:
                    case AnimTypes.AnchorRect:
                    case AnimTypes.Colour0:
                    case AnimTypes.Colour1:
                    case AnimTypes.Colour2:
                    case AnimTypes.Colour3:
                        return true;

                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// Determines whether the effect has a delay.
        /// </summary>
        public bool HasDelay
        {
            // AnchorRect is left out here even though it is inserted at m_Delay, so ToString never
            // prints its delay. None has no delay at all.
            get
            {
                switch (m_Type)
                {
                    case AnimTypes.Activate:
                    case AnimTypes.Move:
                    case AnimTypes.Rotate:
                    case AnimTypes.Scale:
                    case AnimTypes.Size:
                    case AnimTypes.Fade:
                    case AnimTypes.Colour:
                    case AnimTypes.Interactable:
                    case AnimTypes.BlocksRaycasts:
                    case AnimTypes.Showable:
                    case AnimTypes.Animation:
                    case AnimTypes.Select:
                        return true;

                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// The amount of time that the effect takes to complete.
        /// </summary>
        public float Duration
        {
            // Example: a Move with delay 0.5 and duration 1 takes 1.5s. An Activate with the same
            // values takes 0.5s.
            get { return HasDuration ? m_Delay + m_Duration : m_Delay; }
        }
        #endregion

        //--------------------------------------------------//

        #region Private Functions

        /// <summary>
        /// Animates the active property of a game object or behaviour between true/false.
        /// </summary>
        private void PlayActivate(Sequence sequence, Object context)
        {
            // A gameobject.
            if (GetActivateTarget(m_Target) is GameObject gameObject)
            {
                if (sequence != null)
                    sequence.InsertCallback(m_Delay, () => gameObject.Ref()?.SetActive(m_BoolParameter));
                else
                    gameObject.SetActive(m_BoolParameter);
            }

            // A Behaviour (ie: Animator, Canvas, Button, etc).
            else if (GetActivateTarget(m_Target) is Behaviour behaviour)
            {
                if (sequence != null)
                    sequence.InsertCallback(m_Delay, () => { if (behaviour != null) behaviour.enabled = m_BoolParameter; });
                else
                    behaviour.enabled = m_BoolParameter;
            }

            // Unknown target.
            else
                Log.Warning($"PlayActivate: Unknown target: '{m_Target}'", context);
        }

        /// <summary>
        /// Animate the position of a Transform or a GameObject's Transform.
        /// </summary>
        private void PlayMove(Sequence sequence, Object context)
        {
            // A RectTransform.
            if (GetMoveTarget(m_Target) is RectTransform rectTransform)
            {
                if (sequence != null)
                    sequence.Insert(m_Delay, rectTransform.DOAnchorPos(m_Vector3Parameter, m_Duration).SetEase(m_Ease));
                else
                    rectTransform.anchoredPosition = m_Vector3Parameter;
            }

            // A Transform.
            else if (GetMoveTarget(m_Target) is Transform transform)
            {
                if (sequence != null)
                    sequence.Insert(m_Delay, transform.DOLocalMove(m_Vector3Parameter, m_Duration).SetEase(m_Ease));
                else
                    transform.localPosition = m_Vector3Parameter;
            }

            // Unknown target.
            else
                Log.Warning($"PlayMove: Unknown target: '{m_Target}'", context);
        }

        /// <summary>
        /// Animate the rotation of a Transform or a GameObject's Transform.
        /// </summary>
        private void PlayRotate(Sequence sequence, Object context)
        {
            // A Transform.
            if (GetRotateTarget(m_Target) is Transform transform)
            {
                if (sequence != null)
                    sequence.Insert(m_Delay, transform.DOLocalRotate(m_Vector3Parameter, m_Duration).SetEase(m_Ease));
                else
                    transform.localRotation = Quaternion.Euler(m_Vector3Parameter);
            }

            // Unknown target.
            else
                Log.Warning($"PlayRotate: Unknown target: '{m_Target}'", context);
        }

        /// <summary>
        /// Animate the scale of a Transform or a GameObject's Transform.
        /// </summary>
        private void PlayScale(Sequence sequence, Object context)
        {
            // A Transform.
            if (GetScaleTarget(m_Target) is Transform transform)
            {
                if (sequence != null)
                    sequence.Insert(m_Delay, transform.DOScale(m_Vector3Parameter, m_Duration).SetEase(m_Ease));
                else
                    transform.localScale = m_Vector3Parameter;
            }

            // Unknown target.
            else
                Log.Warning($"PlayScale: Unknown target: '{m_Target}'", context);
        }

        /// <summary>
        /// Animate the size of a RectTransform or a GameObject's RectTransform.
        /// </summary>
        private void PlaySize(Sequence sequence, Object context)
        {
            // A RectTransform.
            if (GetSizeTarget(m_Target) is RectTransform rectTransform)
            {
                if (sequence != null)
                    sequence.Insert(m_Delay, rectTransform.DOSizeDelta(m_Vector3Parameter, m_Duration).SetEase(m_Ease));
                else
                    rectTransform.sizeDelta = m_Vector3Parameter;
            }

            // Unknown target.
            else
                Log.Warning($"PlaySize: Unknown target: '{m_Target}'", context);
        }

        /// <summary>
        /// Animate the alpha/fade of a CanvasGroup or Graphic.
        /// </summary>
        private void PlayFade(Sequence sequence, Object context)
        {
            // A CanvasGroup.
            if (GetFadeTarget(m_Target) is CanvasGroup canvasGroup)
            {
                if (sequence != null)
                    sequence.Insert(m_Delay, canvasGroup.DOFade(m_FloatParameter, m_Duration).SetEase(m_Ease));
                else
                    canvasGroup.alpha = m_FloatParameter;
            }

            // A graphic.
            else if (GetFadeTarget(m_Target) is Graphic graphic)
            {
                if (sequence != null)
                    sequence.Insert(m_Delay, graphic.DOFade(m_FloatParameter, m_Duration).SetEase(m_Ease));
                else
                    graphic.color = graphic.color.SetA(m_FloatParameter);
            }

            // Unknown target.
            else
                Log.Warning($"PlayFade: Unknown target: '{m_Target}'", context);
        }

        /// <summary>
        /// Animate the colour of a Graphic.
        /// </summary>
        private void PlayColour(Sequence sequence, Object context)
        {
            // A graphic.
            if (GetColourTarget(m_Target) is Graphic graphic)
            {
                if (sequence != null)
                    sequence.Insert(m_Delay, graphic.DOColor(m_ColourParameter, m_Duration).SetEase(m_Ease));
                else
                    graphic.color = m_ColourParameter;
            }

            // Unknown target.
            else
                Log.Warning($"PlayColour: Unknown target: '{m_Target}'", context);
        }

        /// <summary>
        /// Animate the colour of a IUIColourable.
        /// </summary>
        private void PlayColour(Sequence sequence, Object context, int index)
        {
            // A colourable.
            if (GetColourableTarget(m_Target) is IUIColourable colourable)
            {
                if (sequence != null)
                    sequence.Insert(m_Delay, DOTween.To(() => colourable.GetColour(index), c => colourable.SetColour(index, c), m_ColourParameter, m_Duration).SetEase(m_Ease));
                else
                    colourable.SetColour(index, m_ColourParameter);
            }

            // A graphic.
            else if (GetColourTarget(m_Target) is Graphic graphic)
            {
                // A Graphic only has one colour. Only index 0 is tweened, and any other index is
                // applied at once even when a sequence is given, so a Colour1 to Colour3 step on a
                // Graphic ignores its delay and duration.
                if (sequence != null && index == 0)
                    sequence.Insert(m_Delay, graphic.DOColor(m_ColourParameter, m_Duration).SetEase(m_Ease));
                else
                    graphic.color = m_ColourParameter;
            }

            // Unknown target.
            else
                Log.Warning($"PlayColour: Unknown target: '{m_Target}'", context);
        }

        /// <summary>
        /// Animates the interactable property of a CanvasGroup of Selectable between true/false.
        /// </summary>
        private void PlayInteractable(Sequence sequence, Object context)
        {
            // A CanvasGroup.
            if (GetInteractableTarget(m_Target) is CanvasGroup canvasGroup)
            {
                if (sequence != null)
                    sequence.InsertCallback(m_Delay, () => { if (canvasGroup != null) canvasGroup.interactable = m_BoolParameter; });
                else if (canvasGroup != null)
                    canvasGroup.interactable = m_BoolParameter;
            }
            
            // A selectable.
            else if (GetInteractableTarget(m_Target) is Selectable selectable)
            {
                if (sequence != null)
                    sequence.InsertCallback(m_Delay, () => { if (selectable != null) selectable.interactable = m_BoolParameter; });
                else if (selectable != null)
                    selectable.interactable = m_BoolParameter;
            }

            // Unknown target.
            else
                Log.Warning($"PlayInteractable: Unknown target: '{m_Target}'", context);
        }

        /// <summary>
        /// Animates the blocks raycasts property of a CanvasGroup between true/false.
        /// </summary>
        private void PlayBlocksRaycasts(Sequence sequence, Object context)
        {
            // A canvasGroup.
            if (GetBlocksRaycastsTarget(m_Target) is CanvasGroup canvasGroup)
            {
                if (sequence != null)
                    sequence.InsertCallback(m_Delay, () => { if (canvasGroup != null) canvasGroup.blocksRaycasts = m_BoolParameter; });
                else if (canvasGroup != null)
                    canvasGroup.blocksRaycasts = m_BoolParameter;
            }

            // Unknown target.
            else
                Log.Warning($"PlayBlocksRaycast: Unknown target: '{m_Target}'", context);
        }

        /// <summary>
        /// Animates the showable property of a UIShowable between true/false.
        /// </summary>
        private void PlayShowable(Sequence sequence, Object context)
        {
            // A showable.
            if (GetShowableTarget(m_Target) is UIShowable showable)
            {
                if (sequence != null)
                    sequence.InsertCallback(m_Delay, () => { if (showable != null) showable.IsShown = m_BoolParameter; });
                else if (showable != null)
                    showable.IsShown = m_BoolParameter;
            }

            // Unknown target.
            else
                Log.Warning($"PlayShowable: Unknown target: '{m_Target}'", context);
        }

        /// <summary>
        /// Plays a UIAnimation on a UIAnimations.
        /// </summary>
        private void PlayAnimation(Sequence sequence, Object context)
        {
            // A UIAnimations.
            if (GetAnimationTarget(m_Target) is UIAnimations animations)
            {
                if (sequence != null)
                    sequence.InsertCallback(m_Delay, () => { if (animations != null) animations.PlayAction(m_StringParameter); });
                else if (animations != null)
                    animations.PlayAction(m_StringParameter);
            }

            // Unknown target.
            else
                Log.Warning($"PlayAnimation: Unknown target: '{m_Target}'", context);
        }

        /// <summary>
        /// Selects a UISelectable on a gameobject.
        /// </summary>
        private void PlaySelect(Sequence sequence, Object context)
        {
            // A gameobject.
            if (GetActivateTarget(m_Target) is GameObject gameObject)
            {
                if (sequence != null)
                    sequence.InsertCallback(m_Delay, () => SelectionHelper.SetSelected(gameObject));
                else
                    SelectionHelper.SetSelected(gameObject);
            }

            // A Behaviour (ie: Animator, Canvas, Button, etc).
            else if (GetActivateTarget(m_Target) is Behaviour behaviour)
            {
                if (sequence != null)
                    sequence.InsertCallback(m_Delay, () => { if (behaviour != null) SelectionHelper.SetSelected(behaviour.gameObject); });
                else if (behaviour != null)
                    SelectionHelper.SetSelected(behaviour.gameObject);
            }

            // Unknown target.
            else
                Log.Warning($"PlaySelect: Unknown target: '{m_Target}'", context);
        }

        /// <summary>
        /// Animate the position and size of a RectTransform or a GameObject's RectTransform using an AnchorRect.
        /// </summary>
        private void PlayAnchorRect(Sequence sequence, Object context)
        {
            // For AnchorRect, m_BoolParameter means "keep the current on-screen rect" rather than
            // an on/off state.
            var keepTransform = m_BoolParameter;

            // A RectTransform.
            if (GetAnchorRectTarget(m_Target) is RectTransform rectTransform)
            {
                if (sequence != null)
                {
                    if (keepTransform)
                    {
                        // Keeping the on-screen rect fixed means offsetting sizeDelta and
                        // anchoredPosition by however far the anchors move, measured in parent
                        // pixels. The anchor change is split into a shift of anchorMin and a
                        // change in anchor span, and both are turned into pixels below.
                        var anchoredPositionDelta = rectTransform.anchorMin - m_RectParameter.min;
                        // This is the change in anchor span (max minus min), with the anchorMin
                        // shift taken out. Example: anchors going from (0,0)-(1,1) to
                        // (0.25,0.25)-(0.75,0.75) give a position delta of (-0.25,-0.25) and a
                        // span delta of (0.5,0.5).
                        var sizeDeltaDelta = rectTransform.anchorMax - m_RectParameter.max - anchoredPositionDelta;
                        // This assumes the parent is a RectTransform. The cast throws if the
                        // parent is a plain Transform, and parent is null for a root object.
                        var parentSize = ((RectTransform)rectTransform.parent).rect.size;
                        // Continuing the example with a parent of 200x100, the span delta of
                        // (0.5,0.5) adds (100,50) to sizeDelta. That makes up for the anchor box
                        // shrinking by the same amount.
                        var sizeDelta = rectTransform.sizeDelta + parentSize * sizeDeltaDelta;
                        // The pivot decides how much of the size change moves the anchored
                        // position. With pivot (0.5,0.5) and the example, the position changes by
                        // (200,100)*(-0.25+0.25, -0.25+0.25) = (0,0), so a centred rect stays put.
                        var anchoredPosition = rectTransform.anchoredPosition + parentSize * (anchoredPositionDelta + rectTransform.pivot * sizeDeltaDelta);

                        // The four tweens start together at m_Delay. Join places each following
                        // tween at the start time of the previous Insert, so all four run in step
                        // and the rect holds still on screen only at the end values. In between,
                        // each value follows its own ease.
                        sequence.Insert(m_Delay, rectTransform.DOAnchorMin(m_RectParameter.min, m_Duration).SetEase(m_Ease));
                        sequence.Join(rectTransform.DOAnchorMax(m_RectParameter.max, m_Duration).SetEase(m_Ease));
                        sequence.Join(rectTransform.DOSizeDelta(sizeDelta, m_Duration).SetEase(m_Ease));
                        sequence.Join(rectTransform.DOAnchorPos(anchoredPosition, m_Duration).SetEase(m_Ease));
                    }
                    else
                    {
                        sequence.Insert(m_Delay, rectTransform.DOAnchorMin(m_RectParameter.min, m_Duration).SetEase(m_Ease));
                        sequence.Join(rectTransform.DOAnchorMax(m_RectParameter.max, m_Duration).SetEase(m_Ease));
                    }
                }
                else
                {
                    // The instant path works out the same offsets as the tweened path. Here they
                    // are applied before the anchors change, because the deltas are read from the
                    // current anchors.
                    if (keepTransform)
                    {
                        var anchoredPositionDelta = rectTransform.anchorMin - m_RectParameter.min;
                        var sizeDeltaDelta = rectTransform.anchorMax - m_RectParameter.max - anchoredPositionDelta;
                        var parentSize = ((RectTransform)rectTransform.parent).rect.size;

                        rectTransform.sizeDelta += parentSize * sizeDeltaDelta;
                        rectTransform.anchoredPosition += parentSize * (anchoredPositionDelta + rectTransform.pivot * sizeDeltaDelta);
                    }

                    // The anchors must be written last. If they were set first, the deltas worked
                    // out above would no longer match the anchor values being read.
                    rectTransform.anchorMin = m_RectParameter.min;
                    rectTransform.anchorMax = m_RectParameter.max;
                }
            }

            // Unknown target.
            else
                Log.Warning($"PlayAnchorRect: Unknown target: '{m_Target}'", context);
        }

        //--------------------------------------------------//

        /// <summary>
        /// Gets the target component for activate animations.
        /// </summary>
        private Object GetActivateTarget(Object target)
        {
            // No work to do.
            return target;
        }

        /// <summary>
        /// Gets the target component for move animations.
        /// </summary>
        private Object GetMoveTarget(Object target)
        {
            // A gameobject.
            if (target is GameObject gameObject)
                return gameObject.transform;

            // No work to do.
            return target;
        }

        /// <summary>
        /// Gets the target component for rotate animations.
        /// </summary>
        private Object GetRotateTarget(Object target)
        {
            // A gameobject.
            if (target is GameObject gameObject)
                return gameObject.transform;

            // No work to do.
            return target;
        }

        /// <summary>
        /// Gets the target component for scale animations.
        /// </summary>
        private Object GetScaleTarget(Object target)
        {
            // A gameobject.
            if (target is GameObject gameObject)
                return gameObject.transform;

            // No work to do.
            return target;
        }

        /// <summary>
        /// Gets the target component for size animations.
        /// </summary>
        private Object GetSizeTarget(Object target)
        {
            // A gameobject.
            if (target is GameObject gameObject)
                return gameObject.transform as RectTransform;

            // No work to do.
            return target;
        }

        /// <summary>
        /// Gets the target component for fade animations.
        /// </summary>
        private Object GetFadeTarget(Object target)
        {
            // A gameobject.
            if (target is GameObject gameObject)
            {
                // A CanvasGroup.
                if (gameObject.TryGetComponent(out CanvasGroup canvasGroup))
                    return canvasGroup;

                // A graphic.
                if (gameObject.TryGetComponent(out Graphic graphic))
                    return graphic;
            }

            // No work to do.
            return target;
        }

        /// <summary>
        /// Gets the target component for colour animations.
        /// </summary>
        private Object GetColourTarget(Object target)
        {
            // A gameobject.
            if (target is GameObject gameObject)
            {
                // A graphic.
                if (gameObject.TryGetComponent<Graphic>(out var graphic))
                    return graphic;
            }

            // No work to do.
            return target;
        }

        /// <summary>
        /// Gets the target component for colour animations.
        /// </summary>
        private Object GetColourableTarget(Object target)
        {
            // A gameobject.
            if (target is GameObject gameObject)
            {
                // An IUIColourable.
                if (gameObject.TryGetComponent<IUIColourable>(out var colourable))
                    return colourable as Object;
            }

            // No work to do.
            return target;
        }

        /// <summary>
        /// Gets the target component for interactable animations.
        /// </summary>
        private Object GetInteractableTarget(Object target)
        {
            // A gameobject.
            if (target is GameObject gameObject)
            {
                // A canvas group.
                if (gameObject.TryGetComponent(out CanvasGroup canvasGroup))
                    return canvasGroup;

                // A selectable.
                if (gameObject.TryGetComponent(out Selectable selectable))
                    return selectable;
            }

            // No work to do.
            return target;
        }

        /// <summary>
        /// Gets the target component for blocks raycasts animations.
        /// </summary>
        private Object GetBlocksRaycastsTarget(Object target)
        {
            // A gameobject.
            if (target is GameObject gameObject)
            {
                // A canvas group.
                if (gameObject.TryGetComponent(out CanvasGroup canvasGroup))
                    return canvasGroup;
            }

            // No work to do.
            return target;
        }

        /// <summary>
        /// Gets the target component for showable animations.
        /// </summary>
        private Object GetShowableTarget(Object target)
        {
            // A gameobject.
            if (target is GameObject gameObject)
            {
                // A showable.
                if (gameObject.TryGetComponent(out UIShowable showable))
                    return showable;
            }

            // No work to do.
            return target;
        }

        /// <summary>
        /// Gets the target component for animation animations.
        /// </summary>
        private Object GetAnimationTarget(Object target)
        {
            // A gameobject.
            if (target is GameObject gameObject)
            {
                // A UIAnimations.
                if (gameObject.TryGetComponent(out UIAnimations animations))
                    return animations;
            }

            // No work to do.
            return target;
        }

        /// <summary>
        /// Gets the target component for anchor rect animations.
        /// </summary>
        private Object GetAnchorRectTarget(Object target)
        {
            // A gameobject.
            if (target is GameObject gameObject)
                return gameObject.transform as RectTransform;

            // No work to do.
            return target;
        }

        #endregion

        //--------------------------------------------------//
        // Debug
        //--------------------------------------------------//

        /// <summary>
        /// Returns the effect type, target and parameter(s).
        /// </summary>
        public override string ToString()
        {
            // Ref() maps a destroyed or unassigned target to null, which then falls back to
            // "None".
            var targetString = $"[{m_Target.Ref()?.name ?? "None"}]";
            // g1 keeps one significant digit, so 0.25 prints as 0.2 or 0.3 and 1.5 prints as 2.
            // This text is only a rough summary.
            var delayString = HasDelay && m_Delay > 0 ? $" at {m_Delay:g1}s" : null;
            var durationString = HasDuration && m_Duration > 0 ? $" over {m_Duration:g1}s" : null;
            // If there is neither a positive delay nor a positive duration, the step reads as
            // immediate. Otherwise the two pieces are joined, and a null piece adds nothing.
            var immediateString = (delayString == null && durationString == null) ? " immediately" : delayString + durationString;

            switch (m_Type)
            {
                case AnimTypes.None:
                    return "None";

                case AnimTypes.Activate:
                    return targetString + ": " + (m_BoolParameter ? "Activate" : "Deactivate") + immediateString;

                case AnimTypes.Move:
                    return $"{targetString}: Move to {m_Vector3Parameter}{immediateString}";

                case AnimTypes.Rotate:
                    return $"{targetString}: Rotate to {m_Vector3Parameter}{immediateString}";

                case AnimTypes.Scale:
                    return $"{targetString}: Scale to {m_Vector3Parameter}{immediateString}";

                case AnimTypes.Size:
                    return $"{targetString}: Size to {m_Vector3Parameter}{immediateString}";

                case AnimTypes.Fade:
                    return $"{targetString}: Fade to {m_FloatParameter}{immediateString}";

                case AnimTypes.Colour:
                    return $"{targetString}: Colour to {m_ColourParameter}{immediateString}";

                case AnimTypes.Interactable:
                    return $"{targetString}: Interactable to {m_BoolParameter}{immediateString}";

                case AnimTypes.BlocksRaycasts:
                    return $"{targetString}: Blocks raycasts to {m_BoolParameter}{immediateString}";

                case AnimTypes.Showable:
                    return targetString + ": " + (m_BoolParameter ? "Show" : "Hide") + immediateString;

                case AnimTypes.Animation:
                    return targetString + ": Play anim '" + m_StringParameter + "'" + immediateString;

                case AnimTypes.Select:
                    // The space before immediateString gives a doubled space when there is a
                    // delay.
                    return targetString + ": Select " + immediateString;

                case AnimTypes.AnchorRect:
                    return $"{targetString}: Set minAnchor to {m_RectParameter.min} and maxAnchor to {m_RectParameter.max}{immediateString}";

                case AnimTypes.Colour0:
                case AnimTypes.Colour1:
                case AnimTypes.Colour2:
                case AnimTypes.Colour3:
                    return $"{targetString}: {m_Type} to {m_ColourParameter}{immediateString}";

                default:
                    return "None";
            }
        }
    }
}
