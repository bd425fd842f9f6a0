namespace Fabric.Answers.Internal
{
    using UnityEngine;

    /// <summary>
    /// One Answers event on the Java side (an instance of a class of
    /// com.crashlytics.android.answers, e.g. "CustomEvent"), handed to
    /// AnswersSharedInstanceJavaObject.Log through its javaObject.
    /// </summary>
    internal class AnswersEventInstanceJavaObject
    {
        public AndroidJavaObject javaObject;

        public AnswersEventInstanceJavaObject (string eventClassName, params object[] args)
        {
            this.javaObject = new AndroidJavaObject ("com.crashlytics.android.answers." + eventClassName, args);
        }
    }
}
