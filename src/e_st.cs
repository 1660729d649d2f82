/// <summary>
/// The runner's states as run_object compares them with runner.get_state(): start is the play
/// state 0 and dead_wait the dying state 1.
/// </summary>
public enum e_st { start, dead_wait, fake_dead_wait, end }
