// Stand-in for the Unity engine: the player loop, run in fixed frames by the program that hosts the
// game. The host makes prefabs, sets each frame's input, runs frames, sees that the game quit and
// starts a fresh scene; the rest of this class is the engine's own work.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        internal const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal static readonly List<Object> doomed = new List<Object>();
        internal static HashSet<string> buttonsDown = new HashSet<string>();
        internal static Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static double time;
        static readonly List<Routine> routines = new List<Routine>();
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Set by Application.Quit: the host stops running frames.</summary>
        public static bool Quit { get; internal set; }

        /// <summary>A GameObject kept out of the scene and its frames, to be instantiated.</summary>
        public static GameObject Prefab(string name) => new GameObject(name, false);

        /// <summary>The input of the next frame: the axes' values and the buttons that go down.</summary>
        public static void SetInput(IDictionary<string, float> axisValues, params string[] buttons)
        {
            axes = new Dictionary<string, float>(axisValues);
            buttonsDown = new HashSet<string>(buttons);
        }

        public static void NewScene()
        {
            scene.Clear();
            doomed.Clear();
            routines.Clear();
            touching.Clear();
            SetInput(new Dictionary<string, float>());
            time = 0;
            Quit = false;
        }

        /// <summary>One frame: Start, the physics step (FixedUpdate, then trigger messages), Update, coroutines, then Destroy.</summary>
        public static void Frame()
        {
            time += Time.deltaTime;
            foreach (var behaviour in Behaviours().Where(b => !b.started))
            {
                behaviour.started = true;
                Send(behaviour, "Start");
            }
            PhysicsStep();
            SendToStarted("Update");
            foreach (var routine in routines.ToList())
            {
                if (routine.owner.Gone || !routine.owner.gameObject.active)
                {
                    routines.Remove(routine);
                }
                else if (time + 1e-6 >= routine.resumeAt)
                {
                    Step(routine);
                }
            }
            foreach (var obj in doomed)
            {
                obj.destroyed = true;
                if (obj is Component component)
                {
                    component.gameObject.components.Remove(component);
                }
                scene.Remove(obj as GameObject);
            }
            doomed.Clear();
            SetInput(new Dictionary<string, float>());
        }

        internal static List<Collider2D> Colliders() =>
            scene.Where(g => g.active).SelectMany(g => g.components).OfType<Collider2D>().Where(c => c.enabled).ToList();

        /// <summary>Sends the message to each started behaviour that is still enabled and active when its turn comes.</summary>
        static void SendToStarted(string message)
        {
            foreach (var behaviour in Behaviours().Where(b => b.started))
            {
                if (behaviour.enabled && behaviour.gameObject.active)
                {
                    Send(behaviour, message);
                }
            }
        }

        static List<MonoBehaviour> Behaviours() =>
            scene.Where(g => g.active).SelectMany(g => g.components).OfType<MonoBehaviour>().Where(b => b.enabled).ToList();

        static void PhysicsStep()
        {
            SendToStarted("FixedUpdate");
            foreach (var body in scene.Where(g => g.active).SelectMany(g => g.components).ToList())
            {
                var velocity = body is Rigidbody2D body2D ? new Vector3(body2D.velocity.x, body2D.velocity.y, 0) : (body as Rigidbody)?.velocity;
                if (velocity is Vector3 v)
                {
                    var position = body.transform.position;
                    body.transform.position = new Vector3(position.x + v.x * Time.deltaTime, position.y + v.y * Time.deltaTime, position.z + v.z * Time.deltaTime);
                }
            }
            var colliders = Colliders();
            var now = new HashSet<(Collider2D, Collider2D)>();
            foreach (var a in colliders)
            {
                foreach (var b in colliders.Where(b => a.id < b.id && a.gameObject != b.gameObject && (a.isTrigger || b.isTrigger) && Overlap(a, b)))
                {
                    now.Add((a, b));
                }
            }
            foreach (var (a, b) in now)
            {
                var message = touching.Contains((a, b)) ? "OnTriggerStay2D" : "OnTriggerEnter2D";
                SendAll(a.gameObject, message, b);
                SendAll(b.gameObject, message, a);
            }
            foreach (var (a, b) in touching.Where(pair => !now.Contains(pair)))
            {
                SendAll(a.gameObject, "OnTriggerExit2D", b);
                SendAll(b.gameObject, "OnTriggerExit2D", a);
            }
            touching = now;
        }

        static bool Overlap(Collider2D a, Collider2D b)
        {
            var (minA, maxA) = a.Box;
            var (minB, maxB) = b.Box;
            return minA.x < maxB.x && minB.x < maxA.x && minA.y < maxB.y && minB.y < maxA.y;
        }

        static void SendAll(GameObject target, string message, Collider2D other)
        {
            if (target.active && !target.destroyed)
            {
                foreach (var behaviour in target.components.OfType<MonoBehaviour>().ToList())
                {
                    Send(behaviour, message, other);
                }
            }
        }

        /// <summary>Awake, once, for each behaviour of an active object of the scene.</summary>
        internal static void Wake(GameObject target)
        {
            if (target.active && scene.Contains(target))
            {
                foreach (var behaviour in target.components.OfType<MonoBehaviour>().Where(b => !b.awake).ToList())
                {
                    behaviour.awake = true;
                    Send(behaviour, "Awake");
                }
            }
        }

        /// <summary>Calls a message by name, private included; what it throws is written to standard error.</summary>
        static object Send(MonoBehaviour target, string message, params object[] args)
        {
            var key = (target.GetType(), message);
            if (!messages.TryGetValue(key, out var method))
            {
                messages[key] = method = target.GetType().GetMethod(message, AnyInstance);
            }
            try
            {
                return method?.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Console.Error.WriteLine(e.InnerException);
                return null;
            }
        }

        internal static void StartCoroutine(MonoBehaviour owner, string name)
        {
            if (Send(owner, name) is IEnumerator body)
            {
                var routine = new Routine { owner = owner, body = body };
                routines.Add(routine);
                Step(routine);
            }
        }

        /// <summary>Runs a coroutine to its next yield; a WaitForSeconds resumes it once that much frame time has passed.</summary>
        static void Step(Routine routine)
        {
            try
            {
                if (routine.body.MoveNext())
                {
                    routine.resumeAt = time + (routine.body.Current is WaitForSeconds wait ? wait.seconds : 0);
                    return;
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
            }
            routines.Remove(routine);
        }

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public double resumeAt;
        }
    }
}
