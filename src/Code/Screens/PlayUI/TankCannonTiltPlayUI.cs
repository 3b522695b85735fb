/*
 * Extends the tank panel with two buttons that rotate the car's cannon each physics step, inside
 * angle limits. FixedUpdate raises an event that this Init subscribes to, and Dispose removes the
 * subscription through its own tracker. The limits come from the panel's fields unless the car has
 * a TankCannonBinding, whose limits then override them. The constructor strips the movement tilt
 * buttons of their controls and gives left, right and the triggers to the cannon. The fire button
 * is left unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Code.Models;
using com.beltelor.LORVARELGame.Components.Controller;
using com.beltelor.LORVARELGame.unity_serialization.colors;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Components.Interfaces;
using com.beltelor.LORVARELLib.dispose;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.Unity;
using InControl;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Screens.PlayUI
{
    public class TankCannonTiltPlayUI : TankPlayUI, IMB_FixedUpdate
    {
        [SerializeField, NotNull] private UIDownUp leftCannonTilt;
        [SerializeField, NotNull] private UIDownUp rightCannonTilt;
        /// <summary>
        /// Degrees per second at full tilt; the sign comes from which button is held.
        /// </summary>
        [SerializeField] private float cannonTiltSpeed;
        [SerializeField] private float minRotateBy;
        [SerializeField] private float maxRotateBy;

        private event Action onFixedUpdate;
        public void FixedUpdate()
        {
            onFixedUpdate?.Invoke();
        }
        
        public new class Init : TankPlayUI.Init
        {
            private readonly TankCannonTiltPlayUI backing;

            private readonly float _minRotate;
            private readonly float _maxRotate;
            /// <summary>
            /// Holds +1 while the left button is held, -1 while the right one is held, and 0 after
            /// a release.
            /// </summary>
            private float cannonTilt;
            private readonly Option<TankCannonBinding> cannonBindingOpt;
            /// <summary>
            /// Accumulated cannon angle in degrees; it starts at 0 and is kept within [_minRotate,
            /// _maxRotate].
            /// </summary>
            private float rotatedBy;

            /// <summary>
            /// Disposes only this class's tracker, which holds the FixedUpdate unsubscription; the
            /// `new` keyword hides the tank base's Dispose and tracker.
            /// </summary>
            public new void Dispose() => tracker.Dispose();

            protected new readonly DisposableTracker tracker = new DisposableTracker();
            
            public Init(TankCannonTiltPlayUI backing, StandardPlayUIConstructorParams parameters) : base(backing, parameters)
            {
                this.backing = backing;

                // Subscribes the onFixedUpdate method declared below, so the cannon turns at the
                // physics rate.
                backing.onFixedUpdate += onFixedUpdate;

                tracker.track(new Subscription(() =>
                {
                    if (Log.isDebug) Log.rdebug($"Unsubscribing from handlers: {this}");
                    backing.onFixedUpdate -= onFixedUpdate;
                }));
                
                var car = parameters.car;

                cannonBindingOpt = car.carSprites.GetComponentInChildren<TankCannonBinding>().opt();
                
                _minRotate = backing.minRotateBy;
                _maxRotate = backing.maxRotateBy;
                // Runs only when the car has a cannon binding. It turns on the aiming graphics and
                // replaces the panel's limits with the binding's.
                foreach (var cannonBinding in cannonBindingOpt)
                {
                    cannonBinding.cannonTargetGraphics.SetActive(true);
                    _minRotate = cannonBinding.minRotateBy;
                    _maxRotate = cannonBinding.maxRotateBy;
                }
                
                /*swithing shooting and movement controls so that player can fire a cannon after
                 * automatic movement begins
                */
                lTiltButton.actions = new List<PlayerAction>();
                rTiltButton.actions = new List<PlayerAction>();
                // Leaves the go action only on the a control.
                go.actions = new[] {InputController.playerActions.a};
                var leftCannonTiltButton = new PlayUIButton(
                    backing, go: new[] {backing.leftCannonTilt.gameObject},
                    controls: new [] {InputController.playerActions.left, InputController.playerActions.leftTrigger});
                var rightCannonTiltButton = new PlayUIButton(
                    backing, go: new[] {backing.rightCannonTilt.gameObject},
                    controls: new [] {InputController.playerActions.right, InputController.playerActions.rightTrigger});

                // Merges both buttons into one stream where the latest event wins. Releasing
                // either button sets 0, even while the other is still held.
                var leftCannonTiltObs = leftCannonTiltButton.onDown.map(_ => 1f).join(
                    leftCannonTiltButton.onUp.map(_ => 0.0f));
                var rightCannonTiltObs = rightCannonTiltButton.onDown.map(_ => -1f).join(
                    rightCannonTiltButton.onUp.map(_ => 0.0f));

                leftCannonTiltObs.join(rightCannonTiltObs).toRxVal(0.0f).subscribeWhileAlive(backing, a => cannonTilt = a);
            }

            public void onFixedUpdate()
            {
                foreach (var cannonBinding in cannonBindingOpt)
                {
                    // With speed 30, tilt 1 and a fixed step of 0.02 s, the cannon turns 0.6
                    // degrees in this step. The clamp then stops it at the configured limit.
                    var rotateAmount = backing.cannonTiltSpeed * cannonTilt * Time.fixedDeltaTime;
                    rotatedBy = Mathf.Clamp(rotatedBy + rotateAmount, _minRotate, _maxRotate);
                    
                    // Rotates about the Z axis, which is the 2D rotation, by the absolute
                    // accumulated angle rather than by a delta.
                    cannonBinding.cannon.localRotation = Quaternion.Euler(Vector3.forward * rotatedBy);
                }
            }
        }
    }
}
