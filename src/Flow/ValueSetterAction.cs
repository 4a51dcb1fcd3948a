/*
 * Copies a value from one node into another by reflection: dataNode's output is read through
 * IOutput.GetValue and written into valueNode through IInput.SetValue.
 */
using Newtonsoft.Json;

using System;
using System.Reflection;

namespace Fenratro.Flow
{
    [Description("變數設定")]
    public class ValueSetterAction : ActionNode
    {
        [Argument("資料", "要設定的資料")]
        public OutputNode dataNode;

        [Argument("<變數")]
        public OutputNode valueNode;

        [JsonIgnore]
        MethodInfo getMethod;

        [JsonIgnore]
        MethodInfo setMethod;


        /// <summary>
        /// Both method infos are looked up once per instance and reused on every run.
        /// </summary>
        public ValueSetterAction()
        {
            getMethod = typeof( IOutput ).GetMethod( "GetValue" );
            setMethod = typeof( IInput ).GetMethod( "SetValue" );
        }

        public override bool GetValue()
        {
            if (dataNode == null || valueNode == null)
                return false;

            // If either lookup found no method, the action returns false instead of invoking null.
            if (getMethod == null || setMethod == null)
                return false;

            try
            {
                // Invoking on a node that does not implement the matching interface, or a setter
                // that rejects the value, throws. The catch logs the exception and returns false.
                var val = getMethod.Invoke( dataNode, null );
                setMethod.Invoke( valueNode, new[] { val } );
                return true;
            }
            catch(Exception e)
            {
                UnityEngine.Debug.LogError( e );
                return false;
            }
        }
    }
}
