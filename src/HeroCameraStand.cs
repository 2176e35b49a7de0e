using UnityEngine;

/// <summary>
/// Follows the hero and carries the hero camera: turning swings the camera about the hero, zooming
/// moves it in and out between minDistance and maxDistance.
/// </summary>
public class HeroCameraStand : MonoBehaviour
{
    [Tooltip("Degrees per second")]
    public float turnSpeed = 90f;
    [Tooltip("Units per second")]
    public float zoomSpeed = 10f;
    public float minDistance = 4f;
    public float maxDistance = 25f;

    private Transform heroCamera;

    void Start()
    {
        heroCamera = Singleton<GameManager>.Instance._heroCamera.transform;
    }

    void LateUpdate()
    {
        transform.position = Singleton<GameManager>.Instance.hero.transform.position;
    }

    public void RotateLeft()
    {
        transform.Rotate(Vector3.up, turnSpeed * Time.deltaTime);
    }

    public void RotateRight()
    {
        transform.Rotate(Vector3.up, -turnSpeed * Time.deltaTime);
    }

    public void ZoomIn()
    {
        Zoom(-zoomSpeed * Time.deltaTime);
    }

    public void ZoomOut()
    {
        Zoom(zoomSpeed * Time.deltaTime);
    }

    /// <summary>
    /// The camera keeps its direction from the stand; only its distance changes.
    /// </summary>
    private void Zoom(float amount)
    {
        float distance = Mathf.Clamp(heroCamera.localPosition.magnitude + amount, minDistance, maxDistance);
        heroCamera.localPosition = heroCamera.localPosition.normalized * distance;
    }
}
