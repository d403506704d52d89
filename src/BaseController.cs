/*
 * Wraps a Unity MonoBehaviour so that changes to its enabled flag and to an Active state raise
 * events, and lets an owner drive Update by hand through ManualUpdate. Each setter fires its event
 * only when the value actually changes.
 */
using UnityEngine;

public class BaseController : MonoBehaviour
{
    private bool m_active;

    // Events
    public event BaseControllerEventHandler ActiveChanged;
    public event BaseControllerEventHandler EnabledChanged;

    // Properties
    new public bool enabled
    {
        get { return base.enabled; }
        set
        {
            if (base.enabled != value)
            {
                base.enabled = value;
                OnEnabledChanged();
            }
        }
    }

    public virtual bool Active
    {
        get { return m_active; }
        protected set
        {
            if (m_active != value)
            {
                m_active = value;
                OnActiveChanged();
            }
        }
    }

    // Virtual methods
    protected virtual void OnEnabledChanged()
    {
        if (EnabledChanged != null)
        {
            EnabledChanged(this);
        }
    }

    protected virtual void OnActiveChanged()
    {
        if (ActiveChanged != null)
        {
            ActiveChanged(this);
        }
    }

    protected virtual void Start() { }

    protected virtual void Update(){ }

    /// <summary>
    /// Calls the virtual Update only while enabled, so a subclass override runs through this entry
    /// point as well.
    /// </summary>
    public void ManualUpdate()
    {
        if (enabled)
        {
            Update();
        }
    }

    public delegate void BaseControllerEventHandler(BaseController sender);
}
