/*
 * Invokes OnSignalDestroy with this component when Unity destroys it, if a handler is set.
 */
using UnityEngine;




public class Signal : MonoBehaviour

{

    public delegate void SignalDelegate(Signal signal);



    public SignalDelegate OnSignalDestroy;



    private void OnDestroy()

    {

        if ( OnSignalDestroy != null ) 

            OnSignalDestroy(this);

    }



 }
