/*
 * Three disposable scopes each change one drawing setting on a Graphics and put it back on
 * Dispose, meant for using blocks around drawing code. UseAntiAlias switches on anti-aliased
 * shapes, UseClearTypeGridFit sets ClearType text, and UseClipping narrows the clip to its current
 * area intersected with a path or region. Nested scopes must be disposed in reverse order, as
 * using blocks do, or an outer scope's setting is restored before an inner one's.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing;
using System.Drawing.Text;

namespace Office2007Renderer
{
    public class UseAntiAlias : IDisposable
    {
        private Graphics _g;
        /// <summary>
        /// Value captured at construction and written back in Dispose.
        /// </summary>
        private SmoothingMode _old;

        public UseAntiAlias(Graphics g)
        {
            _g = g;
            _old = _g.SmoothingMode;
            _g.SmoothingMode = SmoothingMode.AntiAlias;
        }

        public void Dispose()
        {
            _g.SmoothingMode = _old;
        }
    }

    public class UseClearTypeGridFit : IDisposable
    {
        private Graphics _g;
        private TextRenderingHint _old;

        public UseClearTypeGridFit(Graphics g)
        {
            _g = g;
            _old = _g.TextRenderingHint;
            _g.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
        }

        public void Dispose()
        {
            _g.TextRenderingHint = _old;
        }
    }

    public class UseClipping : IDisposable
    {
        private Graphics _g;
        private Region _old;

        public UseClipping(Graphics g, GraphicsPath path)
        {
            _g = g;
            _old = g.Clip;

            // Intersecting a clone of the current clip, rather than assigning the path directly,
            // keeps drawing inside any clip already set by an outer scope.
            Region clipRegion = _old.Clone();
            clipRegion.Intersect(path);
            _g.Clip = clipRegion;
            // The temporary region is disposed as soon as it has been assigned; only the saved
            // original is kept for Dispose.
            clipRegion.Dispose();
        }

        public UseClipping(Graphics g, Region region)
        {
            _g = g;
            _old = g.Clip;

            Region clipRegion = _old.Clone();
            clipRegion.Intersect(region);
            _g.Clip = clipRegion;
            clipRegion.Dispose();
        }

        public void Dispose()
        {
            // Restores the clip saved at construction, then releases that saved region.
            _g.Clip = _old;
            _old.Dispose();
        }
    }
}
