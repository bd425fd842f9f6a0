/*
 * Wraps the Java Answers singleton, fetched once when constructed, and forwards each logged event
 * by calling the named Java method with that event's underlying Java object.
 */
namespace Fabric.Answers.Internal
{
    using UnityEngine;

    internal class AnswersSharedInstanceJavaObject
    {
        AndroidJavaObject javaObject;

        public AnswersSharedInstanceJavaObject ()
        {
            var clazz = new AndroidJavaClass ("com.crashlytics.android.answers.Answers");
            this.javaObject = clazz.CallStatic<AndroidJavaObject> ("getInstance");

        }

        public void Log (string methodName, AnswersEventInstanceJavaObject eventInstance)
        {
            this.javaObject.Call (methodName, eventInstance.javaObject);
        }

    }

    

}
