/*
 * Exercises the player loop the scripts depend on. The first test drives a probe component through
 * its lifecycle callbacks, a coroutine with frame, time and condition waits, a repeating invoke
 * and deferred destruction. The second checks that adding a component to an inactive object holds
 * back Awake and OnEnable until activation, and that deactivating the object stops its coroutines.
 * Each test starts from Engine.Fresh so that objects and time from earlier tests don't carry over.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>The player loop rules that the scripts rest on.</summary>
public class LoopTests
{
    class Probe : MonoBehaviour
    {
        /// <summary>
        /// Every callback appends here, so the tests can assert the exact call order. Being a plain
        /// managed list, it can still be read after the component is destroyed.
        /// </summary>
        public List<string> log = new List<string>();
        void Awake() { log.Add("Awake"); }
        void OnEnable() { log.Add("OnEnable"); }
        void Start() { log.Add("Start"); }
        /// <summary>
        /// Update logs only its first call, so the list doesn't grow on every frame.
        /// </summary>
        void Update() { if (!log.Contains("Update")) log.Add("Update"); }
        void Tick() { log.Add("Tick@" + Time.time.ToString("0.00")); }
        void OnDestroy() { log.Add("OnDestroy"); }
        /// <summary>
        /// Marks each resume point: c1 carries the frame number to show a one-frame wait, c2 the
        /// time after a one-second wait, and c3 comes only once "go" is in the log.
        /// </summary>
        public IEnumerator Waits()
        {
            log.Add("c0");
            yield return null;
            log.Add("c1@" + Time.frameCount);
            yield return new WaitForSeconds(1f);
            log.Add("c2@" + Time.time.ToString("0.00"));
            yield return new WaitUntil(() => log.Contains("go"));
            log.Add("c3");
        }
    }

    [Fact]
    public void Lifecycle_coroutines_invokes_and_destroy()
    {
        Engine.Fresh();
        var go = new GameObject("P");
        var p = go.AddComponent<Probe>();
        Assert.Equal(new[] { "Awake", "OnEnable" }, p.log);
        PlayerLoop.Step(0.1f);
        Assert.Equal(new[] { "Awake", "OnEnable", "Start", "Update" }, p.log);

        p.log.Clear();
        p.StartCoroutine(p.Waits());
        Assert.Equal(new[] { "c0" }, p.log);
        int frame = Time.frameCount;
        PlayerLoop.Step(0.1f);
        Assert.Contains("c1@" + (frame + 1), p.log);
        // c1 was logged at time 0.20, after two 0.1 s steps. The one-second wait then ends on the
        // step that reaches 1.20, which lies inside this 1.05 s advance.
        PlayerLoop.Advance(1.05f, 0.1f);
        Assert.Contains("c2@1.20", p.log);
        p.log.Add("go");
        PlayerLoop.Step(0.1f);
        Assert.Contains("c3", p.log);

        p.log.Clear();
        p.InvokeRepeating("Tick", 0.2f, 0.5f);
        Assert.True(p.IsInvoking("Tick"));
        // The first call comes at 0.2 s and the next at 0.7 s, both inside the 0.8 s advance.
        // After CancelInvoke there are no more calls, so the count is 2.
        PlayerLoop.Advance(0.8f, 0.1f);
        p.CancelInvoke("Tick");
        PlayerLoop.Advance(1f, 0.1f);
        Assert.Equal(2, p.log.FindAll(l => l.StartsWith("Tick")).Count);

        Object.Destroy(go);
        // Destroy takes effect only at the end of the frame, so the object still compares non-null
        // until the next step. After that step, the overloaded == reports it as null, while the
        // managed reference still holds the log.
        Assert.True(go != null);
        PlayerLoop.Step(0.1f);
        Assert.True(go == null);
        Assert.True(p == null);
        Assert.Contains("OnDestroy", p.log);
        Assert.Null(GameObject.Find("P"));
    }

    [Fact]
    public void Inactive_object_wakes_on_activation_and_stops_its_coroutines()
    {
        Engine.Fresh();
        var go = new GameObject("P");
        go.SetActive(false);
        var p = go.AddComponent<Probe>();
        Assert.Empty(p.log);
        go.SetActive(true);
        Assert.Equal(new[] { "Awake", "OnEnable" }, p.log);
        p.StartCoroutine(p.Waits());
        go.SetActive(false);
        go.SetActive(true);
        PlayerLoop.Advance(2f);
        Assert.DoesNotContain(p.log, l => l.StartsWith("c1"));
    }
}
