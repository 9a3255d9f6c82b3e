using UnityEngine;

/// <summary>
/// Spawns one trail object at the pointer every frame, each living trailLifetime seconds.
/// </summary>
public class LightTrail : MonoBehaviour
{
    public GameObject lightTrailPrefab;
    public float trailLifetime = 2.0f;

    private Camera mainCamera;

    void Start()
    {
        mainCamera = Camera.main;
    }

    void Update()
    {
        // Genera un rastro en la posición del ratón
        Vector3 mousePos = Input.mousePosition;
        // Screen positions have no depth; z is the distance from the camera used by
        // ScreenToWorldPoint.
        mousePos.z = 10f; // Asegura que el rastro se dibuje en un plano visible
        Vector3 mouseWorldPos = mainCamera.ScreenToWorldPoint(mousePos);

        GameObject trailInstance = Instantiate(lightTrailPrefab, mouseWorldPos, Quaternion.identity);
        Destroy(trailInstance, trailLifetime); // Se destruye después de un tiempo
    }
}
