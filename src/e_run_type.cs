/// <summary>
/// run_object's item types, numbered as player_run's OBJ_ constants. The magnet pulls the fruit,
/// so magnet has the fruit's number.
/// </summary>
public enum e_run_type { apple = 100, magnet = 100 }
