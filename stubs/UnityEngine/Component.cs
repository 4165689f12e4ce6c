// Stands in for the Unity engine: Component, Behaviour, MonoBehaviour and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {

public class Component : Object {
	internal GameObject m_GameObject;

	public Transform transform { get { return m_GameObject.m_Transform; } }

	public GameObject gameObject { get { return m_GameObject; } }

	internal override string getName() { return m_GameObject != null ? m_GameObject.name : base.getName(); }
	internal override void setName(string value) { if (m_GameObject != null) m_GameObject.name = value; else base.setName(value); }

	public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }

	public T[] GetComponents<T>() {
		List<T> list = new List<T>();
		foreach (Component c in m_GameObject.components) if (c is T t) list.Add(t);
		return list.ToArray();
	}

	public T GetComponentInChildren<T>() {
		T[] all = m_GameObject.GetComponentsInChildren<T>();
		return all.Length > 0 ? all[0] : default(T);
	}

	public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(); }
}

public class Behaviour : Component {
	internal bool m_Enabled = true;

	public bool enabled {
		get { return m_Enabled; }
		set {
			if (m_Enabled == value) return;
			m_Enabled = value;
			Engine.enabledChanged(this);
		}
	}
}

public class MonoBehaviour : Behaviour {
	internal bool awoken;
	internal bool enableCalled;
	internal bool started;
	internal readonly List<Coroutine> coroutines = new List<Coroutine>();

	public Coroutine StartCoroutine(IEnumerator routine) {
		// Unity logs an error when a coroutine is started on an inactive object; this stub gives
		// null with no message.
		if (routine == null || destroyed || !m_GameObject.activeInHierarchy) return null;
		Coroutine c = new Coroutine(this, routine);
		coroutines.Add(c);
		Engine.coroutines.Add(c);
		c.step();
		return c;
	}

	// as in Unity, only a coroutine started by its method's name can be stopped by that name
	public Coroutine StartCoroutine(string methodName, object value) {
		MethodInfo m = Engine.findMethod(GetType(), methodName, 1);
		Coroutine c = m == null ? null : StartCoroutine((IEnumerator)m.Invoke(this, new object[] { value }));
		if (c != null) c.methodName = methodName;
		return c;
	}

	public void StopAllCoroutines() {
		foreach (Coroutine c in coroutines.ToArray()) c.stop();
	}

	public void StopCoroutine(string methodName) {
		foreach (Coroutine c in coroutines.ToArray()) if (c.methodName == methodName) c.stop();
	}
}

public class YieldInstruction {
}

public sealed class WaitForSeconds : YieldInstruction {
	internal float seconds;

	public WaitForSeconds(float seconds) { this.seconds = seconds; }
}

public sealed class Coroutine : YieldInstruction {
	internal readonly MonoBehaviour owner;
	internal string methodName;
	readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
	internal bool done;
	double resumeAt = -1;
	int resumeFrame = -1;
	Coroutine waitingOn;

	internal Coroutine(MonoBehaviour owner, IEnumerator routine) {
		this.owner = owner;
		stack.Push(routine);
	}

	internal bool due() {
		if (waitingOn != null) return waitingOn.done;
		if (resumeAt >= 0) return Engine.timeNow >= resumeAt - 1E-06;
		return Engine.frameCount >= resumeFrame;
	}

	internal void stop() {
		done = true;
		stack.Clear();
		owner.coroutines.Remove(this);
	}

	internal void step() {
		waitingOn = null;
		resumeAt = -1;
		resumeFrame = -1;
		while (!done) {
			IEnumerator top = stack.Peek();
			bool more = top.MoveNext();
			if (done) return;
			if (!more) {
				stack.Pop();
				if (stack.Count == 0) { stop(); return; }
				continue;
			}
			object y = top.Current;
			if (y is IEnumerator nested) { stack.Push(nested); continue; }
			if (y is Coroutine c) { if (!c.done) { waitingOn = c; return; } continue; }
			if (y is WaitForSeconds w) { resumeAt = Engine.timeNow + w.seconds; return; }
			resumeFrame = Engine.frameCount + 1;
			return;
		}
	}
}

}
