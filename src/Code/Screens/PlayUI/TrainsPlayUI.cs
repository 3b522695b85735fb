/*
 * Adds a speedometer and a per-level tutorial hint to the standard panel for trains. FixedUpdate
 * raises an event that Init subscribes to, and Dispose removes it through the tracker. Each
 * physics step sets the speedometer needle to the car's speed as a fraction of maxSpeed. When the
 * tutorial text field is assigned, level 1 shows the first hint and level 2 the second.
 */
using System;
using System.Linq;
using Assets.Code;
using Assets.Code.Models;
using Assets.Code.Screens.Bindings;
using Assets.Code.UI;
using Code.events;
using com.beltelor.LORVARELGame.Components.Controller;
using com.beltelor.LORVARELGame.unity_serialization;
using com.beltelor.LORVARELGame.unity_serialization.colors;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Components.Interfaces;
using com.beltelor.LORVARELLib.dispose;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.Unity;
using JetBrains.Annotations;
using UnityEngine;
using Interfaces = com.beltelor.LORVARELLib.Components.Interfaces;
using Random = System.Random;
using UnityEngine.UI;
using Text = UnityEngine.UI.Text;

namespace Assets.Code.Screens.PlayUI
{
    public class TrainsPlayUI : StandardPlayUI, Interfaces.IMB_FixedUpdate
    {
        [SerializeField, NotNull] private SpeedometerBinding speedometer;
        [SerializeField] private Text tutorialText;
        [SerializeField] private float maxSpeed = 40f;
        /// <summary>
        /// Indexed by level number minus one.
        /// </summary>
        private static readonly string[] tutorialTexts = { "Tap button to go faster!", "Tap to drive at full speed!" };

        private event Action onFixedUpdate;
        public void FixedUpdate()
        {
            onFixedUpdate?.Invoke();
        }
        
        public new class Init : StandardPlayUI.Init
        {
            private readonly TrainsPlayUI backing;
            private readonly BaseCar car;

            public void Dispose() => tracker.Dispose();

            protected readonly DisposableTracker tracker = new DisposableTracker();
            
            public Init(TrainsPlayUI backing, StandardPlayUIConstructorParams parameters, LevelNumber levelNumber) : base(backing, parameters)
            {
                this.backing = backing;

                backing.onFixedUpdate += onFixedUpdate;

                tracker.track(new Subscription(() =>
                {
                    if (Log.isDebug) Log.rdebug($"Unsubscribing from handlers: {this}");
                    backing.onFixedUpdate -= onFixedUpdate;
                }));

                car = parameters.car;

                // The field has no NotNull mark, so opt() skips the hint when it is unassigned in
                // the scene.
                foreach (var tutorial in backing.tutorialText.opt())
                {
                    foreach (var txt in tutorialTexts.get(levelNumber.value - 1))
                    {
                        tutorial.text = txt;
                        tutorial.gameObject.SetActive(true);
                    }
                }

            }

            public void onFixedUpdate()
            {
                // At 20 units per second and maxSpeed 40 the target is 0.5; nothing here clamps
                // it, so speeds above maxSpeed give values above 1.
                backing.speedometer.targetPercentage = car.body.velocity.magnitude / backing.maxSpeed;
            }
        }
    }
}
