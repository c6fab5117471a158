// Stand-in for the missing Dalledor framework assembly (namespace Dalledor.Setup), written from this
// library's calls: the contract of a setup page and its common WinForms base.
using System;
using System.Windows.Forms;

namespace Dalledor.Setup
{
    public class ValueModifiedEventArg : EventArgs
    {
    }

    public interface ISetupControl
    {
        event EventHandler<ValueModifiedEventArg> Modified;

        bool IsModify { get; }

        bool SupportsSetDefaults { get; }

        void BeforeSetup();

        void AfterSetup();

        void UpdateControl();

        bool Apply();

        void SetDefaults();

        void ControlShow();

        void ControlHide();
    }

    /// <summary>
    /// A setup page: each public step runs its Internal… hook, and <see cref="Modify" /> marks the
    /// page changed.
    /// </summary>
    public class CommonSetupControl : UserControl, ISetupControl
    {
        public event EventHandler<ValueModifiedEventArg> Modified;

        public bool IsModify { get; private set; }

        public virtual bool SupportsSetDefaults => false;

        protected void Modify()
        {
            IsModify = true;
            Modified?.Invoke(this, new ValueModifiedEventArg());
        }

        public void BeforeSetup() => InternalBeforeSetup();

        public void AfterSetup() => InternalAfterSetup();

        public void UpdateControl() => InternalUpdateControl();

        public bool Apply()
        {
            bool applied = InternalApply();
            if (applied)
                IsModify = false;
            return applied;
        }

        public void SetDefaults() => InternalSetDefaults();

        public void ControlShow() => Show();

        public void ControlHide() => Hide();

        protected virtual void InternalBeforeSetup()
        {
        }

        protected virtual void InternalAfterSetup()
        {
        }

        protected virtual void InternalUpdateControl()
        {
        }

        protected virtual bool InternalApply() => true;

        protected virtual void InternalSetDefaults()
        {
        }
    }
}
