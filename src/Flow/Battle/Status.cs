/*
 * Node run result, with implicit values 0 to 3: success, failure, still running, or error.
 */
namespace Fenratro.Flow.Battle
{
    public enum Status
    {
    	Success,
	    Failure,
	    Running,
	    Error
	}
}
