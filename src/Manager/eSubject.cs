/*
 * The subjects a publisher can address events to through IPubSubManager; a subject subscriber
 * receives only what is published under the subject it subscribed with. No subject is named yet.
 */
namespace Fenratro.Manager
{
    public enum eSubject
    {
    }
}
