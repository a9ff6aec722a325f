/*
 * Product categories stamped into the type field of each catalogue record.
 */
using UnityEngine.EventSystems;
using UnityEngine;
using UnityEngine.UI;

public class ShopProductType
{
    public enum Product {shoe, team, manager, souvenir ,coins};
}
