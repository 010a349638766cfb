/// <summary>
/// Builds a PacketFactory in which each response class named here is registered under its static
/// command number, paired with that class's CreateMe. GameController and NetController call this
/// each time they set up a connection, and replies are later looked up by command number.
/// Registration uses Dictionary.Add, so two classes sharing a number would make this throw. A new
/// response type needs a line here; otherwise replies with its Cmd get -3 from GetPacket and reach
/// the error callback instead.
/// </summary>
public class GamePacketsFactory
{
    public static PacketFactory CreateF()
    {
        PacketFactory tPacketFactory = new PacketFactory();

        tPacketFactory.AddPacketHandle(ErrorPesponsePacket.GetStaticID(), ErrorPesponsePacket.CreateMe);
        tPacketFactory.AddPacketHandle(BindUserResponsePacket.GetStaticID(), BindUserResponsePacket.CreateMe);
        tPacketFactory.AddPacketHandle(BindUserReturnSuccessInfoResponsePacket.GetStaticID(), BindUserReturnSuccessInfoResponsePacket.CreateMe);
        tPacketFactory.AddPacketHandle(GetPKListResponsePacket.GetStaticID(), GetPKListResponsePacket.CreateMe);
        tPacketFactory.AddPacketHandle(GetPKSecondListResponsePacket.GetStaticID(), GetPKSecondListResponsePacket.CreateMe);
        tPacketFactory.AddPacketHandle(GetPKThirdListResponsePacket.GetStaticID(), GetPKThirdListResponsePacket.CreateMe);
        tPacketFactory.AddPacketHandle(HeartBeatResponsePacket.GetStaticID(), HeartBeatResponsePacket.CreateMe);
        tPacketFactory.AddPacketHandle(GetPKRuleResponsePacket.GetStaticID(), GetPKRuleResponsePacket.CreateMe);
        tPacketFactory.AddPacketHandle(GetPlayerInfoResponsePacket.GetStaticID(), GetPlayerInfoResponsePacket.CreateMe);
        tPacketFactory.AddPacketHandle(GameRecordNameListResponsePacket.GetStaticID(), GameRecordNameListResponsePacket.CreateMe);
        tPacketFactory.AddPacketHandle(SearchGameByNameResponsePacket.GetStaticID(), SearchGameByNameResponsePacket.CreateMe);
        tPacketFactory.AddPacketHandle(GetOneGameInfoResponsePacket.GetStaticID(), GetOneGameInfoResponsePacket.CreateMe);
        tPacketFactory.AddPacketHandle(GetExportTableURLResponsePacket.GetStaticID(), GetExportTableURLResponsePacket.CreateMe);
        tPacketFactory.AddPacketHandle(GameCrashStopResponsePacket.GetStaticID(), GameCrashStopResponsePacket.CreateMe);
        tPacketFactory.AddPacketHandle(GameStartResponsePacket.GetStaticID(), GameStartResponsePacket.CreateMe);
        tPacketFactory.AddPacketHandle(GameOverResponsePacket.GetStaticID(), GameOverResponsePacket.CreateMe);
        tPacketFactory.AddPacketHandle(GetUserUseTrackResponsePacket.GetStaticID(), GetUserUseTrackResponsePacket.CreateMe);
        tPacketFactory.AddPacketHandle(GetUserExitTrackResponsePacket.GetStaticID(), GetUserExitTrackResponsePacket.CreateMe);
        tPacketFactory.AddPacketHandle(GetShopOverHandIDResponsePacket.GetStaticID(), GetShopOverHandIDResponsePacket.CreateMe);
        tPacketFactory.AddPacketHandle(GetShopRankResponsePacket.GetStaticID(), GetShopRankResponsePacket.CreateMe);
        tPacketFactory.AddPacketHandle(GetNationalRankResponsePacket.GetStaticID(), GetNationalRankResponsePacket.CreateMe);
        tPacketFactory.AddPacketHandle(GetBestTimePlayerRankResponsePacket.GetStaticID(), GetBestTimePlayerRankResponsePacket.CreateMe);
        tPacketFactory.AddPacketHandle(GetFirstPlayerRefreshStateResponsePacket.GetStaticID(), GetFirstPlayerRefreshStateResponsePacket.CreateMe);



        return tPacketFactory;
    }
}
