/*
 * Derives SdkInterfaceBase with the same constraint on T and adds no behaviour.
 */
using UnityEngine;

public class WpSdkInterfaceBase<T> : SdkInterfaceBase<T> 
    where T : class, new() {

    public WpSdkInterfaceBase() {

    }

}
