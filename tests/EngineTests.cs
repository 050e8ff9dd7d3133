using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class EngineTests : GameTest
    {
        class Probe : MonoBehaviour
        {
            public List<string> Calls = new List<string>();
            public Probe Self;
            public GameObject Child;
            void Awake() => Calls.Add("Awake");
            void Start() { Calls.Add("Start"); StartCoroutine(Wait()); }
            void Update() => Calls.Add("Update");
            void LateUpdate() => Calls.Add("LateUpdate");
            void OnDestroy() => Calls.Add("OnDestroy");
            IEnumerator Wait() { Calls.Add("co:" + Time.frameCount); yield return null; Calls.Add("co:" + Time.frameCount); }
        }

        [Fact]
        public void LifecycleRunsAsUnitysDoesAndYieldNullResumesNextFrame()
        {
            var probe = Add<Probe>("Probe");
            Assert.Equal(new[] { "Awake" }, probe.Calls);
            Host.Run(2);
            Assert.Equal(new[] { "Awake", "Start", "co:1", "Update", "LateUpdate", "Update", "co:2", "LateUpdate" }, probe.Calls);
            Object.Destroy(probe.gameObject);
            Host.Step();
            Assert.Equal("OnDestroy", probe.Calls[^1]);
            Assert.True(probe == null);
        }

        [Fact]
        public void ButtonClickReachesSubscribersOnlyWhenItCouldBeClicked()
        {
            var group = Add<CanvasGroup>("Group");
            var button = Btn("Button", group.transform);
            int clicks = 0;
            button.OnClickAsObservable().Subscribe(_ => clicks++);
            button.Click();
            button.interactable = false;
            button.Click();
            button.interactable = true;
            group.interactable = false;
            button.Click();
            group.interactable = true;
            button.gameObject.SetActive(false);
            button.Click();
            Assert.Equal(1, clicks);
        }

        [Fact]
        public void TweensEndAndTimeOperatorsFollowScaledFrameTime()
        {
            float value = 0;
            bool done = false;
            DOTween.To(() => value, v => value = v, 10f, 0.5f).OnComplete(() => done = true);
            var go = Go("Scaled");
            bool leanDone = false;
            LeanTween.scale(go, Vector3.one * 2, 0.5f).setOnComplete(() => leanDone = true);
            var subject = new Subject<int>();
            var passed = new List<int>();
            subject.ThrottleFirst(System.TimeSpan.FromSeconds(0.5)).Subscribe(passed.Add);
            int delayed = 0;
            Observable.ReturnUnit().Delay(System.TimeSpan.FromSeconds(1)).Subscribe(_ => delayed++);
            subject.OnNext(1);
            subject.OnNext(2);
            Host.RunSeconds(0.6f);
            Assert.True(done && leanDone);
            Assert.Equal(10f, value);
            Assert.Equal(Vector3.one * 2, go.transform.localScale);
            subject.OnNext(3);
            Assert.Equal(new[] { 1, 3 }, passed);
            Time.timeScale = 0;
            Host.RunSeconds(1f);
            Assert.Equal(0, delayed);
            Time.timeScale = 1;
            Host.RunSeconds(0.5f);
            Assert.Equal(1, delayed);
        }

        [Fact]
        public void InstantiateCopiesTheHierarchyWithInnerReferencesOnTheCopies()
        {
            GameObject prefab = null;
            Host.Build(() =>
            {
                prefab = Go("Prefab");
                var child = Go("Child", prefab.transform, typeof(Text));
                child.GetComponent<Text>().text = "hello";
                var probe = prefab.AddComponent<Probe>();
                probe.Self = probe;
                probe.Child = child;
                Host.Asset(prefab);
            });
            var copy = Object.Instantiate(prefab);
            var copyProbe = copy.GetComponent<Probe>();
            Assert.Equal("Prefab(Clone)", copy.name);
            Assert.Same(copyProbe, copyProbe.Self);
            Assert.Same(copy.transform.Find("Child").gameObject, copyProbe.Child);
            Assert.Equal("hello", copyProbe.Child.GetComponent<Text>().text);
            Assert.Equal(new[] { "Awake" }, copyProbe.Calls);
            Assert.Empty(prefab.GetComponent<Probe>().Calls);
        }
    }
}
