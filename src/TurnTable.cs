/*
 * Spins the object about its vertical axis while the mouse drags from a press on its collider; the
 * shop code enables and disables it.
 */
using UnityEngine;

public class TurnTable : MonoBehaviour
{
    public float RotateSpeed = 1;

    private Vector3 _rotation = Vector3.zero;
    private Vector3 _mouseReference;
    private Vector3 _mouseOffset;
    private bool _isRotating;

    void Update()
    {
        // Each frame rotates by the pointer's movement since the last frame: dragging 10 px right
        // and 5 px up with RotateSpeed 1 turns -15 degrees.
        if (_isRotating)
        {
            // offset
            _mouseOffset = (Input.mousePosition - _mouseReference);

            // apply rotation
            _rotation.y = -(_mouseOffset.x + _mouseOffset.y) * RotateSpeed;

            // rotate
            transform.Rotate(_rotation);

            // store mouse
            _mouseReference = Input.mousePosition;
        }
    }

    void OnMouseDown()
    {
        // rotating flag
        _isRotating = true;

        // store mouse
        _mouseReference = Input.mousePosition;
    }

    void OnMouseUp()
    {
        // rotating flag
        _isRotating = false;
    }
}
