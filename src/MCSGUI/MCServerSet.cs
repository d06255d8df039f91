/*
 * Holds server settings for editing in a property grid: each property's DisplayName and
 * Description attributes supply the label and help text shown to the user. The class has no logic
 * of its own; every member is a plain auto-property, so any range a description mentions is
 * enforced only by the property's type.
 */
using System.ComponentModel;

namespace MCSGUI
{
    /// <summary>
    /// 服务器设置(显示在属性表中)
    /// </summary>
    public class MCServerSet
    {
        [DisplayName("允许下界"), Description("是否允许玩家进入下界(地狱)")]
        public bool allownethe { get; set; }

        [DisplayName("允许飞行"), Description("是否允许玩家在生存模式下飞行")]
        public bool allowflight { get; set; }

        /// <summary>
        /// ushort limits the port to 0–65535 at edit time.
        /// </summary>
        [DisplayName("服务器端口"), Description("服务器监听的端口，默认25565")]
        public ushort serverport { get; set; }

        [DisplayName("超平坦地图"), Description("是否生成超平坦地图(修改后需删除地图才生效)")]
        public bool leveltype { get; set; }

        [DisplayName("地图种子"), Description("生成地图使用的种子，留空为随机")]
        public string levelseed { get; set; }

        /// <summary>
        /// uint rejects negative heights; no upper limit is applied here.
        /// </summary>
        [DisplayName("最大建筑高度"), Description("玩家可以建筑的最大高度，默认256")]
        public uint maxbuildheight { get; set; }

        [DisplayName("生成村民"), Description("是否生成村民")]
        public bool spawnnpcs { get; set; }

        [DisplayName("生成动物"), Description("是否生成动物")]
        public bool spawnanimals { get; set; }

        [DisplayName("生成怪物"), Description("是否生成怪物")]
        public bool spawnmonsters { get; set; }

        [DisplayName("生成建筑"), Description("是否生成村庄、要塞等建筑")]
        public bool generatestructures { get; set; }

        [DisplayName("白名单"), Description("是否开启白名单，开启后只有白名单内的玩家可以进入")]
        public bool whitelist { get; set; }

        [DisplayName("正版验证"), Description("是否开启正版验证，开启后盗版玩家无法进入")]
        public bool onlinemode { get; set; }

        [DisplayName("PVP"), Description("是否允许玩家互相攻击")]
        public bool pvp { get; set; }

        [DisplayName("极限模式"), Description("是否开启极限模式，玩家死亡后将被封禁")]
        public bool hardcore { get; set; }

        /// <summary>
        /// The type accepts any value up to 65535; nothing in this class limits it to the 0–3 range
        /// the description lists.
        /// </summary>
        [DisplayName("难度"), Description("游戏难度：0和平 1简单 2普通 3困难")]
        public ushort difficulty { get; set; }

        [DisplayName("创造模式"), Description("默认游戏模式是否为创造模式，否则为生存模式")]
        public bool gamemode { get; set; }

        [DisplayName("最大人数"), Description("服务器最多可同时在线的玩家人数")]
        public ushort maxplayers { get; set; }

        [DisplayName("服务器介绍"), Description("在多人游戏列表中显示的服务器介绍")]
        public string motd { get; set; }

        [DisplayName("命令方块"), Description("是否启用命令方块")]
        public bool enablecommandblock { get; set; }
    }
}
