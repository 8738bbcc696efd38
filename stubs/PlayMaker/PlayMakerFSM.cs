// Stand-in for PlayMaker (PlayMakerFSM and HutongGames.PlayMaker): the FSM graphs are engine assets and are not
// rebuilt. An FSM holds its variables and the events it received; the host names the active state and enters
// actions, as the graph would.
using System;
using System.Collections.Generic;
using System.Linq;
using HutongGames.PlayMaker;
using UnityEngine;

public class PlayMakerFSM : MonoBehaviour {
	public string FsmName = "FSM";
	[NonSerialized] Fsm fsm;
	readonly List<FsmStateAction> actions = new List<FsmStateAction>();

	public Fsm Fsm { get { return fsm ?? (fsm = new Fsm(this)); } }
	public FsmVariables FsmVariables { get { return Fsm.Variables; } }
	/// <summary>Set by the host as the graph moves between states.</summary>
	public string ActiveStateName { get; set; } = "";

	public void SendEvent(string eventName) { Fsm.Event(eventName); }
	/// <summary>Sends the event to every FSM in the scene.</summary>
	public static void BroadcastEvent(string eventName) {
		foreach (PlayMakerFSM target in FindObjectsOfType<PlayMakerFSM>()) { target.SendEvent(eventName); }
	}
	public static void BroadcastEvent(FsmEvent fsmEvent) { BroadcastEvent(fsmEvent.Name); }

	/// <summary>The host's: leaves the current state (OnExit of its actions) and enters the named one with
	/// these actions (OnEnter now, OnUpdate each frame until they finish).</summary>
	public void EnterState(string stateName, params FsmStateAction[] stateActions) {
		foreach (FsmStateAction a in actions.ToArray()) { a.OnExit(); }
		actions.Clear();
		ActiveStateName = stateName;
		foreach (FsmStateAction a in stateActions) {
			a.Fsm = Fsm;
			a.Finished = false;
			actions.Add(a);
			a.OnEnter();
		}
	}
	void Update() {
		foreach (FsmStateAction a in actions.Where(a => !a.Finished).ToArray()) { a.OnUpdate(); }
	}
}

namespace HutongGames.PlayMaker {
	public class Fsm {
		public Fsm(PlayMakerFSM owner) { Owner = owner; }
		public PlayMakerFSM Owner { get; }
		public GameObject GameObject { get { return Owner.gameObject; } }
		public string Name { get { return Owner.FsmName; } }
		public FsmVariables Variables { get; } = new FsmVariables();
		/// <summary>The host's: every event this FSM received, in order.</summary>
		public List<string> ReceivedEvents { get; } = new List<string>();

		public void Event(string eventName) { ReceivedEvents.Add(eventName); }
		public void Event(FsmEvent fsmEvent) { Event((FsmEventTarget)null, fsmEvent); }
		/// <summary>To this FSM when the target is null or Self; to the FSMs of a game object; to every FSM.</summary>
		public void Event(FsmEventTarget target, FsmEvent fsmEvent) {
			switch (target == null ? FsmEventTarget.EventTarget.Self : target.target) {
			case FsmEventTarget.EventTarget.GameObject:
				GameObject go = GetOwnerDefaultTarget(target.gameObject);
				if (go != null) { foreach (PlayMakerFSM f in go.GetComponents<PlayMakerFSM>()) { f.SendEvent(fsmEvent.Name); } }
				break;
			case FsmEventTarget.EventTarget.BroadcastAll:
				PlayMakerFSM.BroadcastEvent(fsmEvent.Name);
				break;
			default:
				Event(fsmEvent.Name);
				break;
			}
		}
		/// <summary>The FSM's own object, or the one the action names.</summary>
		public GameObject GetOwnerDefaultTarget(FsmOwnerDefault ownerDefault) {
			if (ownerDefault == null || ownerDefault.OwnerOption == OwnerDefaultOption.UseOwner) { return GameObject; }
			return ownerDefault.GameObject == null ? null : ownerDefault.GameObject.Value;
		}
	}

	/// <summary>Variables are made on first use and are the same object afterwards.</summary>
	public class FsmVariables {
		readonly Dictionary<string, NamedVariable> variables = new Dictionary<string, NamedVariable>();
		T Get<T>(string name) where T : NamedVariable, new() {
			if (!variables.TryGetValue(name, out NamedVariable v)) { variables[name] = v = new T { Name = name }; }
			return (T)v;
		}
		public FsmInt GetFsmInt(string name) { return Get<FsmInt>(name); }
		public FsmFloat GetFsmFloat(string name) { return Get<FsmFloat>(name); }
		public FsmBool GetFsmBool(string name) { return Get<FsmBool>(name); }
		public FsmString GetFsmString(string name) { return Get<FsmString>(name); }
		public FsmGameObject GetFsmGameObject(string name) { return Get<FsmGameObject>(name); }
		public FsmVector3 GetFsmVector3(string name) { return Get<FsmVector3>(name); }
	}

	public abstract class NamedVariable {
		public string Name { get; set; } = "";
		public bool UseVariable { get; set; }
		/// <summary>A variable slot left at "None": it uses a variable but names none.</summary>
		public bool IsNone { get { return UseVariable && string.IsNullOrEmpty(Name); } }
	}
	public class FsmInt : NamedVariable {
		public int Value { get; set; }
		public static implicit operator FsmInt(int value) { return new FsmInt { Value = value }; }
	}
	public class FsmFloat : NamedVariable {
		public float Value { get; set; }
		public static implicit operator FsmFloat(float value) { return new FsmFloat { Value = value }; }
	}
	public class FsmBool : NamedVariable {
		public bool Value { get; set; }
		public static implicit operator FsmBool(bool value) { return new FsmBool { Value = value }; }
	}
	public class FsmString : NamedVariable {
		public FsmString() { }
		public FsmString(string name) { Name = name; }
		public string Value { get; set; } = "";
		public static implicit operator FsmString(string value) { return new FsmString { Value = value }; }
	}
	public class FsmGameObject : NamedVariable {
		public GameObject Value { get; set; }
		public static implicit operator FsmGameObject(GameObject value) { return new FsmGameObject { Value = value }; }
	}
	public class FsmVector3 : NamedVariable {
		public Vector3 Value { get; set; }
	}

	public class FsmEvent {
		public FsmEvent(string name) { Name = name; }
		public string Name { get; }
	}

	public enum OwnerDefaultOption { UseOwner, SpecifyGameObject }
	public class FsmOwnerDefault {
		public OwnerDefaultOption OwnerOption { get; set; }
		public FsmGameObject GameObject { get; set; }
	}

	public class FsmEventTarget {
		public enum EventTarget { Self, GameObject, BroadcastAll }
		public EventTarget target;
		public FsmOwnerDefault gameObject;
	}

	/// <summary>An action of a state: the host enters it (PlayMakerFSM.EnterState), updates it each frame until
	/// it finishes, and exits it when the state is left.</summary>
	public abstract class FsmStateAction {
		public Fsm Fsm { get; internal set; }
		public GameObject Owner { get { return Fsm == null ? null : Fsm.GameObject; } }
		public bool Finished { get; internal set; }
		public virtual void Reset() { }
		public virtual void OnEnter() { }
		public virtual void OnUpdate() { }
		public virtual void OnExit() { }
		public void Finish() { Finished = true; }
	}

	public enum UIHint { None, Variable }

	[AttributeUsage(AttributeTargets.Class)] public sealed class ActionCategoryAttribute : Attribute { public ActionCategoryAttribute(string category) { } }
	[AttributeUsage(AttributeTargets.All)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string text) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class RequiredFieldAttribute : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class CheckForComponentAttribute : Attribute { public CheckForComponentAttribute(Type type) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class UIHintAttribute : Attribute { public UIHintAttribute(UIHint hint) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class CompoundArrayAttribute : Attribute { public CompoundArrayAttribute(string name, string firstArrayName, string secondArrayName) { } }
}
