/*
 * Plain data records of the actions a client can request; ClientActionExecutor chooses the
 * behaviour by each record's runtime type, and the marker interface has no members.
 */
namespace GameLogic
{
	public interface IClientAction { }

	public class ShowBattleAction : IClientAction { public int battleID; }
	public class ApproveJoinAllianceRequestAction : IClientAction { public int allianceID; public int playerID; }
	public class ApproveJoinAllianceInviteAction : IClientAction { public int allianceID; }
	public class GoToWorldObjectAction : IClientAction { public WorldObjectID objectID; }
	public class GoToHomeStructureAction : IClientAction { public StructureType structureType; }
}
