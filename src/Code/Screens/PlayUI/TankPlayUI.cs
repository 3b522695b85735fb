/*
 * Adds a cooldown-limited cannon to the standard panel for cars that carry a CarProjectileBinding.
 * Update raises an event that Init uses to count the cooldown down and fill the fire image. A
 * press of the fire button, x or zero key, or a held up arrow starts a coroutine. The coroutine
 * plays the shot sound and fires projectileCount shots spaced by projectileShootingRate. Each shot
 * pushes the car back and launches a new projectile. Without the binding, an error is logged and
 * firing is never wired.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Code;
using com.beltelor.LORVARELGame.Components.Controller;
using com.beltelor.LORVARELGame.unity_serialization.colors;
using com.beltelor.LORVARELLib.Components.Interfaces;
using com.beltelor.LORVARELLib.dispose;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.Unity;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using com.beltelor.LORVARELLib.Components;
using Code.events;
using com.beltelor.LORVARELGame.Components.Audio;
using Object = UnityEngine.Object;

namespace Assets.Code.Screens.PlayUI
{
    public class TankPlayUI : StandardPlayUI, IMB_Update
    {
        [SerializeField, NotNull] private UIClickForwarder fireClick;
        [SerializeField, NotNull] private Image fireImage;

        private event Action onUpdate;

        public void Update()
        {
            onUpdate?.Invoke();
        }

        public new class Init : StandardPlayUI.Init, IDisposable
        { 
            private readonly TankPlayUI backing;
            protected readonly DisposableTracker tracker = new DisposableTracker();

            /// <summary>
            /// Starts at 0. Firing needs a negative value, so the first shot becomes possible after
            /// one Update has counted it down.
            /// </summary>
            private float currentCooldown;
            private Option<float> fireCooldown = Option<float>.None;
            protected Option<CarProjectileBinding> projectileBindingOpt;
            
            private readonly Subject<Unit> editorFireClick = Subject<Unit>.create();

            public void Dispose() => tracker.Dispose();

            public void onUpdate()
            {
                foreach (var cooldown in fireCooldown)
                {
                    currentCooldown -= Time.deltaTime;
                    // Fill goes from 0 just after firing to 1 when the cooldown ends; with a
                    // cooldown of 2 and 0.5 left, it is 0.75.
                    backing.fireImage.fillAmount = Mathf.InverseLerp(cooldown, 0f, currentCooldown);
                }

                // Pushes on every frame the key is held; the cooldown check in the subscriber
                // limits the actual shots.
                if (Input.GetKey(KeyCode.UpArrow))
                    editorFireClick.push(F.unit);
            }

            public IEnumerator fireCannon(CarProjectileBinding binding, BaseCar car)
            {
                // One wait object is reused, and the coroutine also waits after the last shot.
                var waitForSeconds = new WaitForSeconds(binding.projectileShootingRate);
                foreach (var sound in binding.shootingSound.value)
                {
                    // Plays sounds only while sounds are enabled in Settings, but the shoot event
                    // below is invoked either way.
                    if (Settings.soundsEnabled.value) sound.play();
                }
                binding.onShootCodeEvent?.invoke();

                for (var i = 0; i < binding.projectileCount; i++)
                {
                    shootProjectile(binding, car);
                    yield return waitForSeconds;
                }
            }

            public void shootProjectile(CarProjectileBinding binding, BaseCar car)
            {
                var shotTransform = binding.shotPosition;
                var shotDirection = shotTransform.right;
                // Applies recoil as an impulse opposite to the barrel's right vector, the same
                // direction the projectile is pushed.
                car.body.AddForce(-shotDirection * binding.pushBackForce, ForceMode2D.Impulse);
                 
                var projectile = Object.Instantiate(binding.projectilePrefab);
                projectile.transform.position = shotTransform.position;
                projectile.changeImageRotation(shotTransform.rotation);
                if (binding.inheritCarVelocity)
                {
                    // Copies the car's velocity before the impulse, so the launch force adds to
                    // the car's motion instead of replacing it.
                    projectile.body.velocity = car.body.velocity;
                }
                projectile.body.AddForce(shotDirection * binding.fireForce, ForceMode2D.Impulse);
            }

            public Init(TankPlayUI backing, StandardPlayUIConstructorParams parameters) : base(backing, parameters)
            {
                this.backing = backing;

                backing.onUpdate += onUpdate;
                tracker.track(new Subscription(() =>
                {
                    if (Log.isDebug) Log.rdebug($"Unsubscribing from handlers: {this}");
                    backing.onUpdate -= onUpdate;
                }));

                var car = parameters.car;
                projectileBindingOpt = car.carSprites.GetComponentInChildren<CarProjectileBinding>().opt();

                foreach (var binding in projectileBindingOpt)
                {
                    fireCooldown = binding.fireCooldown.some();

                    // One particle instance per panel is attached at the muzzle with zero local
                    // offset and rotation, and it is replayed on each shot.
                    var particles = Object.Instantiate(binding.particles);
                    particles.transform.SetParent(binding.shotPosition, false);
                    particles.transform.localRotation = Quaternion.identity;
                    particles.transform.localPosition = Vector3.zero;

                    var fireClickButton = new PlayUIButton(
                        backing, go: new[] {backing.fireClick.gameObject},
                        controls: new[] {InputController.playerActions.x, InputController.playerActions.zeroKey});
                    fireClickButton.onDown.join(editorFireClick).subscribeWhileAlive(backing, __ =>
                    {
                        if (currentCooldown < 0)
                        {
                            backing.StartCoroutine(fireCannon(binding, car));
                            // Resets the cooldown when firing starts, not when the burst ends, so
                            // presses are ignored until Update drives it below zero again.
                            currentCooldown = binding.fireCooldown;
                            particles.Play();
                        }
                    });
                }

                projectileBindingOpt.match(
                    some: _ => {},
                    none: () => Log.error($"Component '{nameof(CarProjectileBinding)}' not found.")
                );
            }
        }
    }
}
