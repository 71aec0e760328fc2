/*
 * Defines plain data shapes for a message protocol. The m_ classes are messages that derive from
 * BaseToSC and report a fixed number through an __ID() override, and the p_ classes are field-only
 * records nested inside them. A _tos class and a _toc class with the same name stem always return
 * the same number, so only the class, not the number, tells the two apart. Some _toc types have no
 * _tos partner, and m_fight_single_finish_tos has no _toc. Numbers cluster by prefix: client
 * 202–207, fight 302–310, bag 602–605, room 702–709, chat 802–804, stage 902–906, guide 1302–1305.
 * No type holds logic beyond field defaults, so callers do all filling and reading.
 */
namespace Client
{
    /// <summary>
    /// Wraps a single string that starts as string.Empty, so a fresh instance holds no null until a
    /// caller assigns one.
    /// </summary>
    public class bigstring
    {
        public string str = string.Empty;

        public bigstring()
        {
        }
    }

    /// <summary>
    /// succ starts true here, while classes that leave succ uninitialized, such as
    /// m_chat_user_msg_toc, start false by the bool default. A reader that never sets succ
    /// therefore sees success on this type. reason and goods_list stay null until assigned.
    /// </summary>
    public class m_bag_get_bag_info_toc : BaseToSC
    {
        public p_msg reason;
        public p_goods[] goods_list;
        public bool succ = true;

        public m_bag_get_bag_info_toc()
        {
        }

        public override int __ID()
        {
            // Matches m_bag_get_bag_info_tos, which also returns 602; every _tos/_toc pair in this
            // namespace keeps its two numbers equal, and no number is shared outside such a pair.
            return 602;
        }
    }

    /// <summary>
    /// Declares no fields, so the returned number is all this message carries.
    /// </summary>
    public class m_bag_get_bag_info_tos : BaseToSC
    {
        public m_bag_get_bag_info_tos()
        {
        }

        public override int __ID()
        {
            return 602;
        }
    }

    public class m_bag_sell_goods_toc : BaseToSC
    {
        public p_msg reason;
        /// <summary>
        /// Defaults to true, like the other bag replies, so an instance built without setting it
        /// reads as a success.
        /// </summary>
        public bool succ = true;

        public m_bag_sell_goods_toc()
        {
        }

        public override int __ID()
        {
            return 603;
        }
    }

    public class m_bag_sell_goods_tos : BaseToSC
    {
        /// <summary>
        /// goods_id has the same int type as p_goods.id, and num is an int. Both are 0 on a fresh
        /// instance.
        /// </summary>
        public int goods_id;
        public int num;

        public m_bag_sell_goods_tos()
        {
        }

        public override int __ID()
        {
            return 603;
        }
    }

    /// <summary>
    /// Has the same field set and defaults as m_bag_get_bag_info_toc and differs only in returning
    /// 604.
    /// </summary>
    public class m_bag_tidy_goods_toc : BaseToSC
    {
        public p_msg reason;
        public p_goods[] goods_list;
        public bool succ = true;

        public m_bag_tidy_goods_toc()
        {
        }

        public override int __ID()
        {
            return 604;
        }
    }

    public class m_bag_tidy_goods_tos : BaseToSC
    {
        public m_bag_tidy_goods_tos()
        {
        }

        public override int __ID()
        {
            return 604;
        }
    }

    /// <summary>
    /// Carries only goods_list, with no succ or reason field, and no _tos class returns 605.
    /// </summary>
    public class m_bag_update_notice_toc : BaseToSC
    {
        public p_goods[] goods_list;

        public m_bag_update_notice_toc()
        {
        }

        public override int __ID()
        {
            return 605;
        }
    }

    /// <summary>
    /// No _tos class returns 804. The sender supplies msg_type and a p_msg, whose id and text both
    /// come from the sender.
    /// </summary>
    public class m_chat_sys_msg_toc : BaseToSC
    {
        public int msg_type;
        public p_msg msg;

        public m_chat_sys_msg_toc()
        {
        }

        public override int __ID()
        {
            return 804;
        }
    }

    public class m_chat_user_msg_toc : BaseToSC
    {
        /// <summary>
        /// Left at the bool default, so this flag starts false, unlike the bag replies.
        /// </summary>
        public bool succ;
        public p_msg reason;
        public p_user_chat_info chat_info;

        public m_chat_user_msg_toc()
        {
        }

        public override int __ID()
        {
            return 802;
        }
    }

    /// <summary>
    /// Every field is independent: text starts as string.Empty and voice_data as null, and nothing
    /// here requires either to be filled. voice_time is a plain int, so any unit is set by callers.
    /// </summary>
    public class m_chat_user_msg_tos : BaseToSC
    {
        public int msg_type;
        public long target_id;
        public string target_name = string.Empty;
        public int voice_time;
        public string text = string.Empty;
        public byte[] voice_data;

        public m_chat_user_msg_tos()
        {
        }

        public override int __ID()
        {
            return 802;
        }
    }

    /// <summary>
    /// Reply partner of m_chat_voice_query_tos, pairing the requested voice_id with its bytes;
    /// voice_data stays null if never set.
    /// </summary>
    public class m_chat_voice_query_toc : BaseToSC
    {
        public bool succ;
        public p_msg reason;
        public long voice_id;
        public byte[] voice_data;

        public m_chat_voice_query_toc()
        {
        }

        public override int __ID()
        {
            return 803;
        }
    }

    public class m_chat_voice_query_tos : BaseToSC
    {
        public long voice_id;

        public m_chat_voice_query_tos()
        {
        }

        public override int __ID()
        {
            return 803;
        }
    }

    /// <summary>
    /// No _tos class returns 207, and type is the only payload.
    /// </summary>
    public class m_client_close_toc : BaseToSC
    {
        public int type;

        public m_client_close_toc()
        {
        }

        public override int __ID()
        {
            return 207;
        }
    }

    /// <summary>
    /// succ starts false. role_name starts as string.Empty, so a reader can compare it without a
    /// null check.
    /// </summary>
    public class m_client_create_role_toc : BaseToSC
    {
        public bool succ;
        public p_msg reason;
        public long role_id;
        public string role_name = string.Empty;

        public m_client_create_role_toc()
        {
        }

        public override int __ID()
        {
            return 204;
        }
    }

    public class m_client_create_role_tos : BaseToSC
    {
        /// <summary>
        /// role_name, sex and hero_id default to string.Empty, 0 and 0 until a caller fills them.
        /// </summary>
        public string role_name = string.Empty;
        public int sex;
        public int hero_id;

        public m_client_create_role_tos()
        {
        }

        public override int __ID()
        {
            return 204;
        }
    }

    /// <summary>
    /// No _tos class returns 205. role_base, role_attr and hero are null until assigned, and
    /// p_role_attr declares no fields.
    /// </summary>
    public class m_client_enter_game_toc : BaseToSC
    {
        public bool succ;
        public long role_id;
        public p_role_base role_base;
        public p_role_attr role_attr;
        public p_hero hero;
        public int udp_port;

        public m_client_enter_game_toc()
        {
        }

        public override int __ID()
        {
            return 205;
        }
    }

    public class m_client_login_toc : BaseToSC
    {
        public p_msg reason;
        /// <summary>
        /// has_role is a separate bool from roles, so nothing here ties has_role to whether roles
        /// is null or empty.
        /// </summary>
        public bool has_role;
        public p_role_base[] roles;
        /// <summary>
        /// Has the same long type as p_role_base.role_id.
        /// </summary>
        public long last_role;
        public bool succ = true;
        public string account = string.Empty;
        public string sdk_result = string.Empty;

        public m_client_login_toc()
        {
        }

        public override int __ID()
        {
            return 202;
        }
    }

    /// <summary>
    /// All string fields start as string.Empty and all numeric fields as 0, with is_release false.
    /// A login request built without setting a field therefore carries empty or zero values, not
    /// nulls, for strings.
    /// </summary>
    public class m_client_login_tos : BaseToSC
    {
        public string account = string.Empty;
        public int server_id;
        public int agent_id;
        public string name = string.Empty;
        public string token = string.Empty;
        public int sdk_type;
        public string ext = string.Empty;
        public string client_version = string.Empty;
        public bool is_release;
        public int time;
        public string device_id = string.Empty;
        public string client_info = string.Empty;
        public int cm;

        public m_client_login_tos()
        {
        }

        public override int __ID()
        {
            return 202;
        }
    }

    /// <summary>
    /// Reply partner of m_client_select_tos below, with succ starting true.
    /// </summary>
    public class m_client_select_toc : BaseToSC
    {
        public p_msg reason;
        public bool succ = true;

        public m_client_select_toc()
        {
        }

        public override int __ID()
        {
            return 203;
        }
    }

    /// <summary>
    /// Carries one role id of type long, the same type as p_role_base.role_id.
    /// </summary>
    public class m_client_select_tos : BaseToSC
    {
        public long role_id;

        public m_client_select_tos()
        {
        }

        public override int __ID()
        {
            return 203;
        }
    }

    /// <summary>
    /// up is an array of p_kvi int key/value pairs and is null until assigned. No _tos class
    /// returns 402.
    /// </summary>
    public class m_common_attr_notice_toc : BaseToSC
    {
        public p_kvi[] up;

        public m_common_attr_notice_toc()
        {
        }

        public override int __ID()
        {
            return 402;
        }
    }

    /// <summary>
    /// Holds only a succ flag that starts false, and no _tos class returns 302.
    /// </summary>
    public class m_fight_error_toc : BaseToSC
    {
        public bool succ;

        public m_fight_error_toc()
        {
        }

        public override int __ID()
        {
            return 302;
        }
    }

    /// <summary>
    /// No _tos class returns 309, and time is its only payload.
    /// </summary>
    public class m_fight_finish_countdown_toc : BaseToSC
    {
        public int time;

        public m_fight_finish_countdown_toc()
        {
        }

        public override int __ID()
        {
            return 309;
        }
    }

    /// <summary>
    /// Shares 308 with m_fight_finish_tos. This side adds role_id and index to the time field that
    /// both carry.
    /// </summary>
    public class m_fight_finish_toc : BaseToSC
    {
        public long role_id;
        public int index;
        public int time;

        public m_fight_finish_toc()
        {
        }

        public override int __ID()
        {
            return 308;
        }
    }

    public class m_fight_finish_tos : BaseToSC
    {
        public int time;

        public m_fight_finish_tos()
        {
        }

        public override int __ID()
        {
            return 308;
        }
    }

    /// <summary>
    /// Holds only succ, which starts false, and no _tos class returns 306.
    /// </summary>
    public class m_fight_go_toc : BaseToSC
    {
        public bool succ;

        public m_fight_go_toc()
        {
        }

        public override int __ID()
        {
            return 306;
        }
    }

    /// <summary>
    /// Shares 303 with m_fight_load_tos, which has no fields. This side adds role_id and index.
    /// </summary>
    public class m_fight_load_toc : BaseToSC
    {
        public long role_id;
        public int index;

        public m_fight_load_toc()
        {
        }

        public override int __ID()
        {
            return 303;
        }
    }

    public class m_fight_load_tos : BaseToSC
    {
        public m_fight_load_tos()
        {
        }

        public override int __ID()
        {
            return 303;
        }
    }

    /// <summary>
    /// Shares 307 with m_fight_op_tos. Both carry an op byte array, which stays null until
    /// assigned, and only this side adds index.
    /// </summary>
    public class m_fight_op_toc : BaseToSC
    {
        public int index;
        public byte[] op;

        public m_fight_op_toc()
        {
        }

        public override int __ID()
        {
            return 307;
        }
    }

    public class m_fight_op_tos : BaseToSC
    {
        public byte[] op;

        public m_fight_op_tos()
        {
        }

        public override int __ID()
        {
            return 307;
        }
    }

    /// <summary>
    /// No _tos class returns 305. succ starts false and time is a plain int.
    /// </summary>
    public class m_fight_ready_toc : BaseToSC
    {
        public bool succ;
        public int time;

        public m_fight_ready_toc()
        {
        }

        public override int __ID()
        {
            return 305;
        }
    }

    /// <summary>
    /// No _toc class returns 310. It carries map_id and time, while m_fight_finish_tos carries only
    /// time.
    /// </summary>
    public class m_fight_single_finish_tos : BaseToSC
    {
        public int map_id;
        public int time;

        public m_fight_single_finish_tos()
        {
        }

        public override int __ID()
        {
            return 310;
        }
    }

    /// <summary>
    /// No _tos class returns 304, and succ starts true. players is null until assigned, and
    /// random_seed and net_type are plain ints.
    /// </summary>
    public class m_fight_start_toc : BaseToSC
    {
        public int map_id;
        public p_player[] players;
        public int random_seed;
        public int net_type;
        public bool succ = true;

        public m_fight_start_toc()
        {
        }

        public override int __ID()
        {
            return 304;
        }
    }

    /// <summary>
    /// No _tos class returns 1305, and list holds p_kvi pairs.
    /// </summary>
    public class m_guide_client_value_toc : BaseToSC
    {
        public p_kvi[] list;

        public m_guide_client_value_toc()
        {
        }

        public override int __ID()
        {
            return 1305;
        }
    }

    /// <summary>
    /// Shares 1302 with the field-less m_guide_finish_tos. succ starts false.
    /// </summary>
    public class m_guide_finish_toc : BaseToSC
    {
        public bool succ;
        public p_msg reason;

        public m_guide_finish_toc()
        {
        }

        public override int __ID()
        {
            return 1302;
        }
    }

    public class m_guide_finish_tos : BaseToSC
    {
        public m_guide_finish_tos()
        {
        }

        public override int __ID()
        {
            return 1302;
        }
    }

    /// <summary>
    /// No _tos class returns 1304, and guide_id is the only payload.
    /// </summary>
    public class m_guide_new_id_toc : BaseToSC
    {
        public int guide_id;

        public m_guide_new_id_toc()
        {
        }

        public override int __ID()
        {
            return 1304;
        }
    }

    /// <summary>
    /// Carries the same key and value fields as m_guide_store_tos, plus succ and reason.
    /// </summary>
    public class m_guide_store_toc : BaseToSC
    {
        public bool succ;
        public p_msg reason;
        public int key;
        public int value;

        public m_guide_store_toc()
        {
        }

        public override int __ID()
        {
            return 1303;
        }
    }

    public class m_guide_store_tos : BaseToSC
    {
        public int key;
        public int value;

        public m_guide_store_tos()
        {
        }

        public override int __ID()
        {
            return 1303;
        }
    }

    /// <summary>
    /// No _tos class returns 502, and now_score is the only payload.
    /// </summary>
    public class m_hero_add_score_toc : BaseToSC
    {
        public int now_score;

        public m_hero_add_score_toc()
        {
        }

        public override int __ID()
        {
            return 502;
        }
    }

    /// <summary>
    /// Shares 1002 with m_rank_today_tos, which sends only map_id. role_list is null until
    /// assigned.
    /// </summary>
    public class m_rank_today_toc : BaseToSC
    {
        public bool succ;
        public p_msg reason;
        public p_rank_role_info[] role_list;

        public m_rank_today_toc()
        {
        }

        public override int __ID()
        {
            return 1002;
        }
    }

    public class m_rank_today_tos : BaseToSC
    {
        public int map_id;

        public m_rank_today_tos()
        {
        }

        public override int __ID()
        {
            return 1002;
        }
    }

    /// <summary>
    /// No _tos class returns 709. other_role is an array while today_best_role is a single
    /// p_rank_role_info.
    /// </summary>
    public class m_room_competition_result_toc : BaseToSC
    {
        public int map_id;
        public p_rank_role_info[] other_role;
        public p_rank_role_info today_best_role;

        public m_room_competition_result_toc()
        {
        }

        public override int __ID()
        {
            return 709;
        }
    }

    /// <summary>
    /// Reply partner of the field-less m_room_emoji_tos, and succ starts false.
    /// </summary>
    public class m_room_emoji_toc : BaseToSC
    {
        public bool succ;
        public p_msg reason;

        public m_room_emoji_toc()
        {
        }

        public override int __ID()
        {
            return 705;
        }
    }

    public class m_room_emoji_tos : BaseToSC
    {
        public m_room_emoji_tos()
        {
        }

        public override int __ID()
        {
            return 705;
        }
    }

    /// <summary>
    /// Reply partner of the field-less m_room_join_tos, returning 702.
    /// </summary>
    public class m_room_join_toc : BaseToSC
    {
        public bool succ;
        public p_msg reason;

        public m_room_join_toc()
        {
        }

        public override int __ID()
        {
            return 702;
        }
    }

    public class m_room_join_tos : BaseToSC
    {
        public m_room_join_tos()
        {
        }

        public override int __ID()
        {
            return 702;
        }
    }

    /// <summary>
    /// Reply partner of the field-less m_room_leave_tos, returning 703.
    /// </summary>
    public class m_room_leave_toc : BaseToSC
    {
        public bool succ;
        public p_msg reason;

        public m_room_leave_toc()
        {
        }

        public override int __ID()
        {
            return 703;
        }
    }

    public class m_room_leave_tos : BaseToSC
    {
        public m_room_leave_tos()
        {
        }

        public override int __ID()
        {
            return 703;
        }
    }

    /// <summary>
    /// No _tos class returns 706, and role_list is the only payload.
    /// </summary>
    public class m_room_match_result_toc : BaseToSC
    {
        public p_room_role_info[] role_list;

        public m_room_match_result_toc()
        {
        }

        public override int __ID()
        {
            return 706;
        }
    }

    /// <summary>
    /// Reply partner of the field-less m_room_ready_tos. Beyond succ and reason it adds role_id.
    /// </summary>
    public class m_room_ready_toc : BaseToSC
    {
        public bool succ;
        public p_msg reason;
        public long role_id;

        public m_room_ready_toc()
        {
        }

        public override int __ID()
        {
            return 704;
        }
    }

    public class m_room_ready_tos : BaseToSC
    {
        public m_room_ready_tos()
        {
        }

        public override int __ID()
        {
            return 704;
        }
    }

    /// <summary>
    /// Numbers 707 and 708 have no _tos partners. This one carries a full p_room_role_info, while
    /// m_room_update_role_out_toc carries only a role_id.
    /// </summary>
    public class m_room_update_role_in_toc : BaseToSC
    {
        public p_room_role_info role;

        public m_room_update_role_in_toc()
        {
        }

        public override int __ID()
        {
            return 707;
        }
    }

    public class m_room_update_role_out_toc : BaseToSC
    {
        public long role_id;

        public m_room_update_role_out_toc()
        {
        }

        public override int __ID()
        {
            return 708;
        }
    }

    /// <summary>
    /// No _tos class returns 906. It has map_id and players like m_fight_start_toc but no seed or
    /// succ.
    /// </summary>
    public class m_stage_guide_fight_toc : BaseToSC
    {
        public int map_id;
        public p_player[] players;

        public m_stage_guide_fight_toc()
        {
        }

        public override int __ID()
        {
            return 906;
        }
    }

    /// <summary>
    /// Reply partner of the field-less m_stage_info_tos. finish_list is null until assigned.
    /// </summary>
    public class m_stage_info_toc : BaseToSC
    {
        public int star;
        public p_stage[] finish_list;

        public m_stage_info_toc()
        {
        }

        public override int __ID()
        {
            return 902;
        }
    }

    public class m_stage_info_tos : BaseToSC
    {
        public m_stage_info_tos()
        {
        }

        public override int __ID()
        {
            return 902;
        }
    }

    /// <summary>
    /// Shares 903 with m_stage_single_fight_tos, which sends only map_id.
    /// </summary>
    public class m_stage_single_fight_toc : BaseToSC
    {
        public bool succ;
        public p_msg reason;

        public m_stage_single_fight_toc()
        {
        }

        public override int __ID()
        {
            return 903;
        }
    }

    public class m_stage_single_fight_tos : BaseToSC
    {
        public int map_id;

        public m_stage_single_fight_tos()
        {
        }

        public override int __ID()
        {
            return 903;
        }
    }

    /// <summary>
    /// No _tos class returns 905. star and star_add are separate ints, and nothing here derives one
    /// from the other.
    /// </summary>
    public class m_stage_star_fight_result_toc : BaseToSC
    {
        public int stage_id;
        public int star;
        public int star_add;
        public p_rank_role_info role_self;
        public p_rank_role_info today_best_role;

        public m_stage_star_fight_result_toc()
        {
        }

        public override int __ID()
        {
            return 905;
        }
    }

    /// <summary>
    /// Shares 904 with m_stage_star_fight_tos, which sends only map_id.
    /// </summary>
    public class m_stage_star_fight_toc : BaseToSC
    {
        public bool succ;
        public p_msg reason;

        public m_stage_star_fight_toc()
        {
        }

        public override int __ID()
        {
            return 904;
        }
    }

    public class m_stage_star_fight_tos : BaseToSC
    {
        public int map_id;

        public m_stage_star_fight_tos()
        {
        }

        public override int __ID()
        {
            return 904;
        }
    }

    /// <summary>
    /// Plain record nested in bag messages. bind defaults to false and the ints default to 0.
    /// </summary>
    public class p_goods
    {
        public int id;
        public int type_id;
        public int current_num;
        public bool bind;

        public p_goods()
        {
        }
    }

    public class p_hero
    {
        public int hero_type;
        public int sex;
        public int level;
        public int score;

        public p_hero()
        {
        }
    }

    /// <summary>
    /// Int key/value pair used in arrays by m_common_attr_notice_toc and m_guide_client_value_toc.
    /// </summary>
    public class p_kvi
    {
        public int key;
        public int value;

        public p_kvi()
        {
        }
    }

    /// <summary>
    /// Pairs an int id with text that starts as string.Empty. Every field named reason in this
    /// namespace is of this type.
    /// </summary>
    public class p_msg
    {
        public int id;
        public string msg = string.Empty;

        public p_msg()
        {
        }
    }

    public class p_player
    {
        public long role_id;
        public string role_name = string.Empty;
        public int level;
        public int hero_type;

        public p_player()
        {
        }
    }

    /// <summary>
    /// Record used by the rank, room result and stage result messages. today_time, best_time,
    /// now_score and add_score are separate ints, and nothing here computes one from another.
    /// </summary>
    public class p_rank_role_info
    {
        public long role_id;
        public string role_name = string.Empty;
        public int rank;
        public int today_time;
        public int best_time;
        public int now_score;
        public int add_score;

        public p_rank_role_info()
        {
        }
    }

    /// <summary>
    /// Declares no fields, so an instance carries nothing beyond its type.
    /// </summary>
    public class p_role_attr
    {
        public p_role_attr()
        {
        }
    }

    public class p_role_base
    {
        public long role_id;
        public string role_name = string.Empty;
        public int level;

        public p_role_base()
        {
        }
    }

    /// <summary>
    /// Record used by m_room_match_result_toc and m_room_update_role_in_toc. All ints default to 0
    /// and role_name starts as string.Empty.
    /// </summary>
    public class p_room_role_info
    {
        public long role_id;
        public string role_name = string.Empty;
        public int hero_id;
        public int level;
        public int match_count;
        public int score;

        public p_room_role_info()
        {
        }
    }

    /// <summary>
    /// Entry type of m_stage_info_toc.finish_list. It holds its own star count, separate from the
    /// star field on that message.
    /// </summary>
    public class p_stage
    {
        public int stage_id;
        public int star;
        public int time;

        public p_stage()
        {
        }
    }

    /// <summary>
    /// Declares no fields, so m_chat_user_msg_toc.chat_info carries nothing beyond its type.
    /// </summary>
    public class p_user_chat_info
    {
        public p_user_chat_info()
        {
        }
    }

}
