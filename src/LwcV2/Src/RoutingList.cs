using System.Collections.Generic;
namespace LwcV2
{
    //ルーティングのチャンネル (Unit 255 = なし)
    public class RtCh { public byte Unit = 255, SltBx, Ch, Subch; }

    //ルーティング番号ひとつ分: 名前, 入力, 出力
    public class Routing
    {
        public string Name = "";
        public RtCh Src = new RtCh();
        public List<RtCh> Dsn = new List<RtCh>();
        public int dNum;
    }

    //ルーティング番号 1..256 (Rtgs[rtno-1])
    public class RoutingList { public Routing[] Rtgs = new Routing[256]; }
}
