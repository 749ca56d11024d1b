// Stand-in for the game engine: the player loop, which a host program drives one frame at a time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        /// <summary>
        /// One frame of the given seconds: time moves, then Start (once), Update, the coroutines and
        /// OnGUI go to every live component, and the frame's input is used up.
        /// </summary>
        public static void Frame(float seconds)
        {
            Time.Advance(seconds);
            foreach (MonoBehaviour behaviour in GameObject.LiveComponents().OfType<MonoBehaviour>().Where(b => !b.started))
            {
                behaviour.started = true;
                behaviour.Send("Start");
            }
            foreach (Component component in GameObject.LiveComponents())
                component.Send("Update");
            // One stopped earlier in this frame, by SetActive(false), does not step.
            foreach (Coroutine coroutine in Coroutine.running.ToArray())
                if (Coroutine.running.Contains(coroutine) && coroutine.Ready())
                    coroutine.Step();
            // OnGUI goes once for each GUI event of the frame: the layout, then the repaint.
            foreach (EventType type in new[] { EventType.Layout, EventType.Repaint })
            {
                Event.current = new Event { type = type };
                foreach (Component component in GameObject.LiveComponents())
                    component.Send("OnGUI");
            }
            Input.EndFrame();
        }

        /// <summary>Empties the scene, the saved values and the engine's state, as a new run has them.</summary>
        public static void Reset()
        {
            GameObject.all.Clear();
            Coroutine.running.Clear();
            PlayerPrefs.values.Clear();
            Input.EndFrame();
            Time.timeScale = 1f;
            Time.time = 0f;
            SceneManager.LoadScene(string.Empty);
            GUI.color = new Color(1f, 1f, 1f, 1f);
            GUI.drawnTexture = null;
            AudioListener.pause = false;
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
        }
    }

    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime { get; private set; }
        public static float time { get; internal set; }
        public static float timeSinceLevelLoad { get; internal set; }

        internal static void Advance(float seconds)
        {
            deltaTime = seconds * timeScale;
            time += deltaTime;
            timeSinceLevelLoad += deltaTime;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class Coroutine
    {
        internal static readonly List<Coroutine> running = new List<Coroutine>();
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        float resumeAt;

        // What it waits for: a frame (null), scaled seconds, or a WWW until it is done.
        internal bool Ready() => routine.Current switch
        {
            WaitForSeconds _ => Time.time >= resumeAt,
            WWW www => www.isDone,
            _ => true,
        };

        internal void Step()
        {
            running.Remove(this);
            try
            {
                if (!routine.MoveNext())
                    return;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                return;
            }
            if (routine.Current is WaitForSeconds wait)
                resumeAt = Time.time + wait.seconds;
            running.Add(this);
        }
    }
}
