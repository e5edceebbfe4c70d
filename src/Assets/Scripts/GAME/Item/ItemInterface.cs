/*
 * Base pickup that accepts only its first owner; later setOwner calls return false.
 */
using UnityEngine;

public class ItemInterface : MonoBehaviour
{
    public GameObject owner;
    public virtual bool setOwner(GameObject go){
        if(owner!=null){
            return false;
        }
        owner = go;
        return true;
    }
}
