/*
 * Drives one player's gun on the owning client. Each frame it reads the mouse and the R key, fires
 * with a per-weapon cooldown, runs AWP and rifle scoping, reloads on a timer and keeps the ammo
 * text current. Bullets and sounds go out through ServerRpcs calls. The flags scoped, readyToShoot
 * and the static reloading link the firing, scoping and reload paths. Start must run before
 * anything else, because it finds the particles, animator, recoil, ammo texts and scope overlay by
 * fixed child indexes under the weapon's grandparent.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using Unity.Netcode;
using UnityEngine;

public class Weapon : MonoBehaviour
{
    private GameObject Relay;
    private Animator animator;
    public GameObject flashLight;
    public GameObject socket;
    /// <summary>
    /// Static copy of socket set in Start, so the Weapon that starts last decides its value.
    /// </summary>
    public static GameObject Socket;

    public GameObject prefabFlashParticles;
    private ParticleSystem particles;

    public GameObject rifleShootSoundObject;
    public GameObject awpShootSoundObject;
    public GameObject emptyClipSoundObject;
    public GameObject reloadSoundObject;

    /// <summary>
    /// Each shot clears this flag, and DelayShooting or DelayShootingEmptyClip sets it again, so
    /// their delays set the fire rate.
    /// </summary>
    private bool readyToShoot = true;
    public float bulletSpeed = 100;

    /// <summary>
    /// Magazine sizes. Update only starts a reload when the count is below 30 or 5, and Reload and
    /// RefillAmmo restore exactly these values.
    /// </summary>
    public int rifleAmmo = 30;
    public int awpAmmo = 5;

    public float xOffset = 1;
    public float yOffset = 1;
    public float zOffset = 1;

    public bool AWP;
    public bool Rifle;
    /// <summary>
    /// Static, so every Weapon instance shares it. Update's R handling sets it, and Reload,
    /// RefillAmmo or StopReloading clear it.
    /// </summary>
    public static bool reloading;
    private ServerRpcs serverRpcs;

    public GameObject bullet;
    private int ammo;
    public GameObject bulletSpawn;

    IEnumerator reloadCoroutine;

    public string bulletType;

    private AnimationClip scopeAnimation;

    public TextMeshProUGUI currentAmmoText;
    public TextMeshProUGUI totalAmmoText;

    public GameObject scopeImage;

    public float fov = 90;
    public float zoomFov = 60;

    Recoil Recoil_Script;

    /// <summary>
    /// scoped is set as soon as scoping begins. scopeShowing only becomes true once the AWP overlay
    /// is up, and Update hides the main canvas while it is true.
    /// </summary>
    private bool scoped;
    private bool scopeShowing;

    /// <summary>
    /// Becomes true 0.5 s after rifle scoping starts. Until then Fire gives rifle shots random
    /// spread and plays the unscoped recoil clip.
    /// </summary>
    private bool rifleFullyScoped;

    IEnumerator rifleScopeNumerator;

    /// <summary>
    /// Also marks a pending AWP scope: a non-null value tells AwpScoping and Update that teardown
    /// is still needed.
    /// </summary>
    IEnumerator scopeNumerator;

    void Start()
    {
        Socket = socket;
        serverRpcs = GameObject.Find("ServerEngine").GetComponent<ServerRpcs>();

        Relay = GameObject.Find("Relay");

        // For the AWP these two HUD objects start hidden. For any other weapon they start shown.
        // RifleScoping toggles the same two objects.
        if (AWP)
        {
            this.transform.parent.parent.GetChild(1).GetChild(1).gameObject.SetActive(false);
            this.transform.parent.parent.GetChild(0).GetChild(0).gameObject.SetActive(false);
        }

        else
        {
            this.transform.parent.parent.GetChild(1).GetChild(1).gameObject.SetActive(true);
            this.transform.parent.parent.GetChild(0).GetChild(0).gameObject.SetActive(true);
        }

        if (AWP)
        {
            currentAmmoText.text = awpAmmo.ToString();
        }

        if (Rifle)
        {
            currentAmmoText.text = rifleAmmo.ToString();
        }

        if (AWP)
        {
            totalAmmoText.text = awpAmmo.ToString();
        }

        if (Rifle)
        {
            totalAmmoText.text = rifleAmmo.ToString();
        }

        // The muzzle particle system is created under the socket with zero local offset and
        // rotation, so Effects emits from the socket.
        GameObject instantiatedParticle = Instantiate(prefabFlashParticles, socket.transform);
        instantiatedParticle.transform.localPosition = new Vector3(0, 0, 0);
        instantiatedParticle.transform.localEulerAngles = new Vector3(0, 0, 0);
        particles = instantiatedParticle.GetComponent<ParticleSystem>();

        // Fire spawns bullets from this grandparent's position and takes their pitch from its
        // rotation.
        bulletSpawn = transform.parent.parent.gameObject;

        animator = GetComponent<Animator>();

        Recoil_Script = this.transform.parent.parent.GetComponent<Recoil>();

        // These child index paths depend on the exact hierarchy; reordering children there points
        // these lookups at the wrong objects.
        currentAmmoText = this.transform.parent.parent.GetChild(1).GetChild(0).GetChild(0).GetChild(0).GetComponent<TextMeshProUGUI>();
        totalAmmoText = this.transform.parent.parent.GetChild(1).GetChild(0).GetChild(0).GetChild(2).GetComponent<TextMeshProUGUI>();

        scopeImage = this.transform.parent.parent.GetChild(0).GetChild(2).gameObject;
    }


    void Awake()
    {
    }

    IEnumerator RifleFullyScoped()
    {
        yield return new WaitForSeconds(0.5f);
        rifleFullyScoped = true;
    }

    /// <summary>
    /// Waits 0.75 s before zooming. If AwpScoping stops the coroutine earlier because the button
    /// was released, no zoom or overlay is applied. Once it finishes, it swaps the gun's first four
    /// child meshes for the scope image.
    /// </summary>
    IEnumerator ShowScope()
    {
        yield return new WaitForSeconds(0.75f);
        Camera.main.fieldOfView = zoomFov;
        transform.GetChild(0).GetComponent<MeshRenderer>().enabled = false;
        transform.GetChild(1).GetComponent<MeshRenderer>().enabled = false;
        transform.GetChild(2).GetComponent<MeshRenderer>().enabled = false;
        transform.GetChild(3).GetComponent<MeshRenderer>().enabled = false;
        scopeImage.SetActive(true);
        scopeShowing = true;
    }

    void AwpScoping()
    {
        // Scoping starts only on the first frame the right button is held while the gun is idle
        // and ready. scoped then blocks a restart until release.
        if (Input.GetMouseButton(1) && !reloading && !scoped && readyToShoot && AWP)
        {
            Debug.Log("scoping");
            animator.Play("Base Layer.AwpScopeAnimation");
            scopeNumerator = ShowScope();
            StartCoroutine(scopeNumerator);
            scoped = true;
        }

        else if (!Input.GetMouseButton(1) && AWP)
        {
            // The else branch runs on every frame the button is up. Nulling scopeNumerator at the
            // end makes the teardown run once per scope.
            if(scopeNumerator != null)
            {
                // The idle clip is forced only if the scope-in clip is still playing, so a reload
                // or shot clip is left running.
                if(animator.GetCurrentAnimatorClipInfo(0)[0].clip.name == "AwpScopeAnimation")
                {
                    animator.Play("Base Layer.GunIdle");
                }

                Camera.main.fieldOfView = fov;
                Debug.Log("stopped coroutine");
                StopCoroutine(scopeNumerator);
                scopeShowing = false;
                scoped = false;
                scopeImage.SetActive(false);
                transform.GetChild(0).GetComponent<MeshRenderer>().enabled = true;
                transform.GetChild(1).GetComponent<MeshRenderer>().enabled = true;
                transform.GetChild(2).GetComponent<MeshRenderer>().enabled = true;
                transform.GetChild(3).GetComponent<MeshRenderer>().enabled = true;
                scopeNumerator = null;
            }
        }

        if (Input.GetMouseButtonUp(1) && readyToShoot && AWP)
        {
            Debug.Log("going to idle");
        }
    }

    /// <summary>
    /// Cancels the pending Reload, so the magazine keeps its current count. Only reload sounds on
    /// objects this client owns are stopped, so other players' reload audio keeps playing.
    /// </summary>
    private void StopReloading()
    {
        StopCoroutine(reloadCoroutine);
        GameObject[] coll = GameObject.FindGameObjectsWithTag("ReloadSound");
        foreach (GameObject go in coll)
        {
            if (go.GetComponent<NetworkObject>().IsOwner)
            {
                go.GetComponent<AudioSource>().Stop();
            }
        }
        Debug.Log("Stopped reloading");
        reloading = false;
    }

    void RifleScoping()
    {
        if (Rifle)
        {
            // Holding the right button hides the two HUD objects and starts the 0.5 s timer that
            // sets rifleFullyScoped.
            if (Input.GetMouseButton(1) && !scoped && !reloading)
            {
                this.transform.parent.parent.GetChild(1).GetChild(1).gameObject.SetActive(false);
                this.transform.parent.parent.GetChild(0).GetChild(0).gameObject.SetActive(false);
                rifleScopeNumerator = RifleFullyScoped();
                StartCoroutine(rifleScopeNumerator);
                Debug.Log("scoping");
                reloading = false;
                animator.Play("Base Layer.RileScope");
                scoped = true;
            }

            // The idle clip is played on release only when not reloading, so a running reload
            // animation is not interrupted.
            if (Input.GetMouseButtonUp(1) && scoped && !reloading)
            {
                animator.Play("Base Layer.RifleIdle");
                animator.SetTrigger("ToIdle");
                if(rifleScopeNumerator != null)
                {
                    StopCoroutine(rifleScopeNumerator);
                }
                rifleFullyScoped = false;
                scoped = false;
            }

            // On every release, the HUD is restored and the scope flags cleared, even mid-reload.
            if (Input.GetMouseButtonUp(1))
            {
                if (rifleScopeNumerator != null)
                {
                    StopCoroutine(rifleScopeNumerator);
                }
                this.transform.parent.parent.GetChild(1).GetChild(1).gameObject.SetActive(true);
                this.transform.parent.parent.GetChild(0).GetChild(0).gameObject.SetActive(true);
                rifleFullyScoped = false;
                scoped = false;
            }
        }
    }

    /// <summary>
    /// Order matters: pause stops everything, the canvas follows the owner's scopeShowing, a round
    /// that hasn't started tears down the AWP scope, non-owners stop before reading input, and only
    /// then come firing, scoping and reload.
    /// </summary>
    void Update()
    {
        if (PublicVariables.gamePaused)
        {
            return;
        }
        if (scopeShowing)
        {
            PublicVariables.canvas.SetActive(false);
        }

        else if (this.transform.root.GetComponent<NetworkObject>().IsOwner)
        {
            PublicVariables.canvas.SetActive(true);
        }

        // Before the round starts, any AWP scope is undone every frame and all input is skipped,
        // so nobody can fire or scope during warmup.
        if (ServerRpcs.roundStarted == false)
        {
            if (scopeNumerator != null)
            {
                if (animator.GetCurrentAnimatorClipInfo(0)[0].clip.name == "AwpScopeAnimation")
                {
                    animator.Play("Base Layer.GunIdle");
                }

                Camera.main.fieldOfView = fov;
                Debug.Log("stopped coroutine");
                StopCoroutine(scopeNumerator);
                scopeShowing = false;
                scoped = false;
                scopeImage.SetActive(false);
                transform.GetChild(0).GetComponent<MeshRenderer>().enabled = true;
                transform.GetChild(1).GetComponent<MeshRenderer>().enabled = true;
                transform.GetChild(2).GetComponent<MeshRenderer>().enabled = true;
                transform.GetChild(3).GetComponent<MeshRenderer>().enabled = true;
                scopeNumerator = null;
            }

            return;
        }

        // Only the client that owns the player object reads input. Other copies of this weapon
        // only update their scope state.
        if (!this.transform.root.GetComponent<NetworkObject>().IsOwner)
        {
            return;
        }

        if(Input.GetMouseButton(0))
        {
            Fire();
        }

        AwpScoping();
        RifleScoping();

        if (Input.GetKeyDown(KeyCode.R) && !reloading)
        {
            // An AWP that is scoped is unscoped at once, so the zoom and overlay don't stay on
            // during the reload.
            if (scoped && AWP)
            {
                StopCoroutine(scopeNumerator);
                Camera.main.fieldOfView = fov;
                animator.Play("Base Layer.GunIdle");
                scopeShowing = false;
                scoped = false;
                scopeImage.SetActive(false);
                transform.GetChild(0).GetComponent<MeshRenderer>().enabled = true;
                transform.GetChild(1).GetComponent<MeshRenderer>().enabled = true;
                transform.GetChild(2).GetComponent<MeshRenderer>().enabled = true;
                transform.GetChild(3).GetComponent<MeshRenderer>().enabled = true;
            }
            if (AWP && awpAmmo != 5)
            {
                scoped = false;
                animator.Play("Base Layer.AwpReload");
                Debug.Log("Reloading");
                reloading = true;
                // The coroutine is kept so StopReloading can cancel it when the player fires
                // mid-reload. The AWP waits 3 s and the rifle 3.5 s.
                reloadCoroutine = Reload(3f);
                serverRpcs.PlayReloadSoundServerRpc(true, NetworkManager.Singleton.LocalClientId);
                StartCoroutine(reloadCoroutine);
            }

            if (Rifle && rifleAmmo != 30)
            {

                rifleFullyScoped = false;
                scoped = false;
                animator.Play("Base Layer.RifleReload");
                Debug.Log("Reloading");
                reloading = true;
                reloadCoroutine = Reload(3.5f);
                StartCoroutine(reloadCoroutine);
                serverRpcs.PlayReloadSoundServerRpc(false, NetworkManager.Singleton.LocalClientId);
            }
        }
    }

    /// <summary>
    /// Handles one trigger check. Update calls it on every frame the left button is held, and
    /// readyToShoot turns that into a fixed fire rate.
    /// </summary>
    void Fire()
    {
        Vector3 position = bulletSpawn.transform.position;

        if (AWP && !scoped)
        {
            xOffset = Random.Range(-30f, 30f);
            yOffset = Random.Range(-35f, 35f);
        }

        else
        {
            xOffset = 0;
            yOffset = 0;
            zOffset = 0;
        }

        // For the rifle, shots add up to ±2 degrees of pitch and ±3 degrees of yaw until it is
        // fully scoped. Shots after that fly straight.
        if (Rifle && !rifleFullyScoped)
        {
            xOffset = Random.Range(-2f, 2f);
            yOffset = Random.Range(-3f, 3f);
        }

        else if (Rifle)
        {
            xOffset = 0;
            yOffset = 0;
            zOffset = 0;
        }

        // Pitch comes from the grandparent, yaw from the root object, and each gets its offset
        // added. With offsets of 1.5 and -2 and angles of 10 and 90, the result is (11.5, 88, 0).
        Vector3 eulerRotation = new Vector3(transform.parent.parent.eulerAngles.x + xOffset, transform.root.eulerAngles.y + yOffset, zOffset);

        // Firing during a reload cancels it. The shot is then tried with the old count, so an
        // empty rifle gives the empty-clip click.
        if (reloading)
        {
            StopReloading();
        }
            if (readyToShoot && Rifle)
            {
                if (rifleAmmo > 0)
                {
                    // For example, a full rifle goes from 30 to 29 and can fire again after 0.1 s.
                    // Holding the button empties it in about 3 s, and then it clicks every 0.4 s.
                    rifleAmmo--;
                    currentAmmoText.text = rifleAmmo.ToString();
                    if (rifleFullyScoped)
                    {
                        animator.Play("Base Layer.RifleScopedRecoil");
                    }

                    else if (!scoped)
                    {
                        animator.Play("Base Layer.RifleShoot");
                    }
                    Recoil_Script.RecoilFire();

                    Effects();
                    serverRpcs.SpawnBulletServerRpc(eulerRotation, position, transform.root.GetComponent<NetworkObject>().OwnerClientId, scoped);
                    StartCoroutine(DelayShooting(0.1f));
                    readyToShoot = false;
                }

                else if (readyToShoot)
                {
                    StartCoroutine(DelayShootingEmptyClip(0.4f));
                    readyToShoot = false;
                    Instantiate(emptyClipSoundObject);
                }
            }

            else if (readyToShoot && AWP)
            {
                if (awpAmmo > 0)
                {
                    awpAmmo--;
                    currentAmmoText.text = awpAmmo.ToString();


                    // The local copy of the shot sound has spatialBlend 0, so it plays flat in 2D.
                    // The server RPC gets the position, true for the AWP, and this client's id.
                    GameObject awpShootObject = Instantiate(awpShootSoundObject);
                    awpShootObject.GetComponent<AudioSource>().spatialBlend = 0;
                    serverRpcs.PlayShootingSoundServerRpc(this.transform.position, true, NetworkManager.Singleton.LocalClientId);
                    serverRpcs.SpawnBulletServerRpc(eulerRotation, position, transform.root.GetComponent<NetworkObject>().OwnerClientId, scoped);
                    // A scoped AWP shot drops the scope right away: normal field of view, idle
                    // clip, overlay off and gun meshes back on.
                    if (scoped)
                    {
                        StopCoroutine(scopeNumerator);
                        Camera.main.fieldOfView = fov;
                        animator.Play("Base Layer.GunIdle");
                        scopeShowing = false;
                        scoped = false;
                        scopeImage.SetActive(false);
                        transform.GetChild(0).GetComponent<MeshRenderer>().enabled = true;
                        transform.GetChild(1).GetComponent<MeshRenderer>().enabled = true;
                        transform.GetChild(2).GetComponent<MeshRenderer>().enabled = true;
                        transform.GetChild(3).GetComponent<MeshRenderer>().enabled = true;
                    }
                    animator.SetTrigger("Shoot");

                    Effects();
                    // The AWP's next shot is ready 1.46 s later.
                    StartCoroutine(DelayShooting(1.46f));
                    readyToShoot = false;
                }

                else if (readyToShoot)
                {
                    StartCoroutine(DelayShootingEmptyClip(1f));
                    readyToShoot = false;
                    Instantiate(emptyClipSoundObject);
                }
            }
    }

    /// <summary>
    /// Emits 5 muzzle particles and turns the flash light on. Each call starts its own DisableLight
    /// timer.
    /// </summary>
    public void Effects()
    {
        if (particles != null)
        {
            particles.Emit(5);
        }

        if (flashLight != null)
        {
            flashLight.SetActive(true);
            StartCoroutine(DisableLight());
        }
    }

    /// <summary>
    /// Refills the magazine at once, with no delay, and clears reloading.
    /// </summary>
    public void RefillAmmo()
    {
        if (AWP)
        {
            awpAmmo = 5;
            currentAmmoText.text = awpAmmo.ToString();
        }

        if (Rifle)
        {
            rifleAmmo = 30;
            currentAmmoText.text = rifleAmmo.ToString();
        }
        reloading = false;
        Debug.Log("Reloaded");
    }

    /// <summary>
    /// Waits for the given delay, then fills the magazine and clears reloading, unless
    /// StopReloading cancels it first.
    /// </summary>
    IEnumerator Reload(float delay)
    {
        yield return new WaitForSeconds(delay);

        if (AWP)
        {
            awpAmmo = 5;
            currentAmmoText.text = awpAmmo.ToString();
        }

        if (Rifle)
        {
            rifleAmmo = 30;
            currentAmmoText.text = rifleAmmo.ToString();
        }

        reloading = false;
        Debug.Log("Reloaded");
    }

    IEnumerator DelayShooting(float delay)
    {
        yield return new WaitForSeconds(delay);
        readyToShoot = true;
    }

    IEnumerator DelayShootingEmptyClip(float delay)
    {
        yield return new WaitForSeconds(delay);
        readyToShoot = true;
    }

    /// <summary>
    /// Turns the muzzle light off 1 s after the shot that started this timer.
    /// </summary>
    IEnumerator DisableLight()
    {
        yield return new WaitForSeconds(1);
        flashLight.SetActive(false);
    }
}
