/*
 * Runs registered objects' per-frame, physics-step and late-frame callbacks from one persistent
 * game object, so those objects do not need Unity's own update methods. Register puts an object
 * into every list whose interface it implements. Unity's Update, FixedUpdate and LateUpdate then
 * walk the matching list in registration order. Each list has its own cursor field, which removal
 * adjusts, so an object can deregister itself or others in the middle of a tick without an entry
 * being skipped or run twice.
 */
using System.Collections.Generic;
using UnityEngine;

public class TickableManager : SingletonGameObject<TickableManager>
{
    private List<IFixedTickable> m_fixedTickable = new List<IFixedTickable>();
    private List<ILateTickable> m_lateTickable = new List<ILateTickable>();
    private List<ITickable> m_tickable = new List<ITickable>(); 

    /// <summary>
    /// Cursor of the fixed-step loop. It starts at -1, equals the list count after each pass, and
    /// is reset to 0 when the next pass starts.
    /// </summary>
    private int m_fixedLoopIndex = -1;
    private int m_lateLoopIndex = -1;
    private int m_loopIndex = -1;

    //--------------------------
    // Public API
    //--------------------------

    public static void Register(System.Object tickable)
    {
        // An object that implements several interfaces lands in each matching list. Registering it
        // twice adds it twice, and each Deregister call removes only the first copy.
        if (tickable is IFixedTickable)
            SingletonGameObject<TickableManager>.Instance.AddFixedTickable(tickable as IFixedTickable);

        if (tickable is ILateTickable)
            SingletonGameObject<TickableManager>.Instance.AddLateTickable(tickable as ILateTickable);

        if (tickable is ITickable)
            SingletonGameObject<TickableManager>.Instance.AddTickable(tickable as ITickable);
    }

    public static void Deregister(System.Object tickable)
    {
        // When TryInstance is null there are no lists to remove from, so the call does nothing and
        // Instance is never reached.
        if(SingletonGameObject<TickableManager>.TryInstance == null)
        {
            return;
        }
        if (tickable is IFixedTickable)
            SingletonGameObject<TickableManager>.Instance.RemoveFixedTickable(tickable as IFixedTickable);

        if (tickable is ILateTickable)
            SingletonGameObject<TickableManager>.Instance.RemoveLateTickable(tickable as ILateTickable);

        if (tickable is ITickable)
            SingletonGameObject<TickableManager>.Instance.RemoveTickable(tickable as ITickable);
    }

    private void AddFixedTickable(IFixedTickable t)
    {
        m_fixedTickable.Add(t);
    }

    private void AddLateTickable(ILateTickable t)
    {
        m_lateTickable.Add(t);
    }

    private void AddTickable(ITickable t)
    {
        m_tickable.Add(t);
    }

    private void RemoveFixedTickable(IFixedTickable t)
    {
        int index = m_fixedTickable.IndexOf(t);
        if (index < 0)
        {
            return;
        }
        // Removing at or before the cursor shifts later entries down by one, so the cursor steps
        // back to avoid skipping the next entry. Example: with [A,B,C] and the cursor at 1 while B
        // ticks, B removes itself. The cursor becomes 0 and C moves to index 1. The loop's
        // increment then brings the cursor to 1, so C runs.
        if (index <= m_fixedLoopIndex)
        {
            m_fixedLoopIndex--;
        }

        m_fixedTickable.RemoveAt(index);
    }

    private void RemoveLateTickable(ILateTickable t)
    {
        int index = m_lateTickable.IndexOf(t);
        if (index < 0)
        {
            return;
        }
        // Same cursor correction as for the fixed-step list.
        if (index <= m_lateLoopIndex)
        {
            m_lateLoopIndex--;
        }

        m_lateTickable.RemoveAt(index);

    }

    private void RemoveTickable(ITickable t)
    {
        int index = m_tickable.IndexOf(t);
        if (index < 0)
        {
            return;
        }
        // Same cursor correction as for the fixed-step list.
        if (index <= m_loopIndex)
        {
            m_loopIndex--;
        }

        m_tickable.RemoveAt(index);
    }

    //--------------------------
    // MonoBehaviour Methods
    //--------------------------

    void FixedUpdate()
    {
        // Count is read again on every pass, so an entry added during a tick also runs in this
        // same pass.
        m_fixedLoopIndex = 0;
        while (m_fixedLoopIndex < m_fixedTickable.Count)
        {
            m_fixedTickable[m_fixedLoopIndex].FixedTick();
            m_fixedLoopIndex++;
        }
    }

    void LateUpdate()
    {
        m_lateLoopIndex = 0;
        while (m_lateLoopIndex < m_lateTickable.Count)
        {
            m_lateTickable[m_lateLoopIndex].LateTick();
            m_lateLoopIndex++;
        }
    }

    void Update()
    {
        m_loopIndex = 0;
        while (m_loopIndex < m_tickable.Count)
        {
            m_tickable[m_loopIndex].Tick();
            m_loopIndex++;
        }
    }
}
