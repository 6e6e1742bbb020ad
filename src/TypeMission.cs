/// <summary>
/// Mission kinds; QuestManager.getCurrentTypeMission maps each mission id range to one.
/// </summary>
public enum TypeMission
{
    None,
    GetScoreInOneGame,
    GetScoreTotal,
    GetPerfectInOneGame,
    GetPerfectTotal,
    GetPerfectStart,
    GetPerfectInARow,
    PlayNumberGame,
    Play1GameInTime,
    GetAtleastScoreInMoreGame,
    PlayMoreGameInSession,
    PlayMoreTimeInSession,
    PlayWithMorePet,
    GetAtleastScoreInLesstime
}
