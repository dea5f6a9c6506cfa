// Stands in for Unibill's (Outlinker) UnibillState: the outcome of initialising the store.
public enum UnibillState
{
	SUCCESS,
	SUCCESS_WITH_ERRORS,
	CRITICAL_ERROR
}
