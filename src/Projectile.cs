/*
 * A networked bullet that resolves its hit at once with a raycast in Start instead of travelling.
 * It names itself after its shooter and weapon, plays its shot sound, prepares a tracer line,
 * schedules its despawn, and hides the shooter's collider during the cast. A Player-layer hit
 * draws the tracer and, on the server, reports damage through DamageClientRpc with the victim's
 * id, team and name. Otherwise a Ground hit only draws the tracer.
 */
using System.Collections;
using UnityEngine;
using Unity.Netcode;

public class Projectile : NetworkBehaviour
{
    public LineRenderer laserLineRenderer;


    public float laserWidth = 0.1f;
   
    public float laserMaxLength = 5f;


    public float despawnTime = 6f;
    public float projectileSpeed = 1000f;

    public ulong clientId;

    public bool awpBullet;
    public bool rifleBullet;
    public bool scoped;
    public ulong ownerClientId;
    Vector3 originalRotation;

    public float xMultiplier = 0.2f;
    public float yMultiplier = 0.2f;
    public float zMultiplier = 0.2f;

    public string bulletType = "AWP";

    public GameObject bulletHole;



    void Start()
    {
        if (awpBullet)
        {
            // OwnerClientId 1 gives "player2 AWP bullet", which OnBulletHit reduces to "player2
            // bullet" to credit the kill.
            gameObject.name = "player" + (OwnerClientId + 1).ToString() + " AWP bullet";
        }
        else if (rifleBullet)
        {
            gameObject.name = "player" + (OwnerClientId + 1).ToString() + " Rifle bullet";
        }

        if (OwnerClientId == NetworkManager.Singleton.LocalClientId)
        {
            // A spatialBlend of 0 plays the sound fully 2D, so the shooter hears their own shot at
            // full volume.
            GetComponent<AudioSource>().spatialBlend = 0;
        }

        GetComponent<AudioSource>().Play();

        // Both points start at zero, so the tracer stays invisible unless a cast below sets real
        // endpoints.
        Vector3[] initLaserPositions = new Vector3[] { Vector3.zero, Vector3.zero};

        laserLineRenderer.SetPositions(initLaserPositions);
      
        laserLineRenderer.SetWidth(laserWidth, laserWidth);

        laserLineRenderer.enabled = true;

        StartCoroutine(DespawnObject());

        // Matches the "playerN" naming from PlayerVariables.Start. Convert.ToInt32 throws if the
        // id exceeds the int range.
        int id = System.Convert.ToInt32(OwnerClientId) + 1;
        Physics.IgnoreCollision(GameObject.Find("player" + id).GetComponent<CapsuleCollider>(), GetComponent<BoxCollider>(), true);


        foreach (var player in GameObject.FindGameObjectsWithTag("bullet"))
        {
            Physics.IgnoreCollision(player.GetComponent<BoxCollider>(), GetComponent<BoxCollider>(), true);
        }
        // IgnoreCollision does not affect raycasts, so the shooter's capsule is disabled during
        // the cast to keep the ray from hitting the shooter. It is re-enabled at the end of Start.
        GameObject.Find("player" + id).GetComponent<CapsuleCollider>().enabled = false;

        originalRotation = transform.forward;

        int layerMask = LayerMask.GetMask("Player");
        int groundLayerMask = LayerMask.GetMask("Ground");

        RaycastHit hit;

        // This cast checks only the Player layer, so objects on other layers do not stop it. The
        // Ground cast runs only when no player is hit.
        if (Physics.Raycast(transform.position, originalRotation, out hit, 100000f, layerMask))
        {

            Debug.Log(hit.collider.gameObject.name);

            laserLineRenderer.SetPosition(0, transform.position);
            laserLineRenderer.SetPosition(1, hit.point);

           

            // Only the server reports damage, so each shot sends one report. The hit collider's
            // object must carry NetworkObject and PlayerVariables.
            if (IsServer)
            {
                ulong hitClientId = hit.collider.gameObject.GetComponent<NetworkObject>().OwnerClientId;
                int player_Team = hit.collider.gameObject.GetComponent<PlayerVariables>().player_Team;
                string player_Name = hit.collider.gameObject.GetComponent<PlayerVariables>().player_Name;

                GameObject.Find("ServerEngine").GetComponent<ServerRpcs>().DamageClientRpc(hitClientId, gameObject.name, GetComponent<NetworkObject>().NetworkObjectId, bulletType, player_Team, OwnerClientId, player_Name);
            }

        }
        else
        {
            RaycastHit groundHit;

            if (Physics.Raycast(transform.position, originalRotation, out groundHit, 100000f, groundLayerMask))
            {
                Debug.Log("Hit Ground");
                laserLineRenderer.SetPosition(0, transform.position);
                laserLineRenderer.SetPosition(1, groundHit.point);
            }
            else
            {
                Debug.Log("hit nothing");
            }
        }

        GameObject.Find("player" + id).GetComponent<CapsuleCollider>().enabled = true;
    }


    /// <summary>
    /// Only the server despawns, and the despawn removes the bullet on all clients.
    /// </summary>
    IEnumerator DespawnObject()
    {
        yield return new WaitForSeconds(despawnTime);
        if (IsServer)
        {
            GetComponent<NetworkObject>().Despawn();
        }
    }
    void Update()
    {
       

    }


}
