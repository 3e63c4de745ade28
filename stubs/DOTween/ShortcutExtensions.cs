// Stand-in for DOTween's shortcut tweens on transforms, UI and text; each reaches its end value exactly.
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform t, Vector3 end, float duration) =>
            To(t, duration, () => { var a = t.position; return p => t.position = L(a, end, p); });

        public static Tweener DOLocalMove(this Transform t, Vector3 end, float duration) =>
            To(t, duration, () => { var a = t.localPosition; return p => t.localPosition = L(a, end, p); });

        public static Tweener DOScale(this Transform t, Vector3 end, float duration) =>
            To(t, duration, () => { var a = t.localScale; return p => t.localScale = L(a, end, p); });

        public static Tweener DOScale(this Transform t, float end, float duration) =>
            t.DOScale(new Vector3(end, end, end), duration);

        public static Tweener DOLookAt(this Transform t, Vector3 towards, float duration) => To(t, duration, () =>
        {
            var a = t.rotation;
            var b = Quaternion.LookRotation(towards - t.position);
            var s = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w < 0 ? -1 : 1;
            return p =>
            {
                if (p >= 1) { t.rotation = b; return; }
                var q = new Quaternion(a.x + (s * b.x - a.x) * p, a.y + (s * b.y - a.y) * p, a.z + (s * b.z - a.z) * p, a.w + (s * b.w - a.w) * p);
                var n = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
                t.rotation = new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
            };
        });

        /// <summary>The scale swings around its start value vibrato times a second, fading out, and ends on it.</summary>
        public static Tweener DOShakeScale(this Transform t, float duration, float strength = 1, int vibrato = 10,
            float randomness = 90, bool fadeOut = true) => To(t, duration, () =>
        {
            var a = t.localScale;
            return p =>
            {
                // The randomness argument is ignored here. Every axis swings by the same amount on
                // a fixed cosine, so the shake is the same each time, while DOTween varies the
                // shake at random.
                var k = strength * (float)Math.Cos(p * vibrato * duration * Math.PI) * (fadeOut ? 1 - p : 1);
                t.localScale = p < 1 ? a + new Vector3(k, k, k) : a;
            };
        });

        /// <summary>Moves to the end position while hopping numJumps times up to jumpPower.</summary>
        public static Sequence DOJump(this Transform t, Vector3 end, float jumpPower, int numJumps, float duration) =>
            DOTween.Sequence().Append(To(t, duration, () =>
            {
                var a = t.position;
                return p => t.position = L(a, end, p) + new Vector3(0, p < 1 ? jumpPower * Math.Abs((float)Math.Sin(p * numJumps * Math.PI)) : 0, 0);
            }));

        public static Tweener DOFade(this CanvasGroup g, float end, float duration) =>
            To(g, duration, () => { var a = g.alpha; return p => g.alpha = L(a, end, p); });

        public static Tweener DOFade(this Image img, float end, float duration) => To(img, duration, () =>
        {
            var a = img.color.a;
            return p => { var c = img.color; c.a = L(a, end, p); img.color = c; };
        });

        public static Tweener DOFillAmount(this Image img, float end, float duration) =>
            To(img, duration, () => { var a = img.fillAmount; return p => img.fillAmount = L(a, end, p); });

        public static Tweener DOFade(this TMP_Text text, float end, float duration) =>
            To(text, duration, () => { var a = text.alpha; return p => text.alpha = L(a, end, p); });

        static Tweener To(UnityEngine.Object target, float duration, Func<Action<float>> startup) =>
            new Tweener(target, duration, startup);

        static float L(float a, float b, float p) => p < 1 ? a + (b - a) * p : b;

        static Vector3 L(Vector3 a, Vector3 b, float p) => p < 1 ? a + (b - a) * p : b;
    }
}
