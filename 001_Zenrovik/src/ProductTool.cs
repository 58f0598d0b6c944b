using UnityEngine;

/// <summary>
/// The model the product toolbar works on.
/// </summary>
public class ProductTool
{
    public GameObject current;
}
