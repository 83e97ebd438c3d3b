#pragma warning disable 1591

namespace TrackIT.Droid {
    public partial class Resource {
        
        public class Drawable {
            
            // aapt resource value: 0x7f080006
            public const int abc_ab_share_pack_mtrl_alpha = 2131165190;
            
            // aapt resource value: 0x7f080007
            public const int abc_action_bar_item_background_material = 2131165191;
            
            // aapt resource value: 0x7f080008
            public const int abc_btn_borderless_material = 2131165192;
            
            // aapt resource value: 0x7f080009
            public const int abc_btn_check_material = 2131165193;
            
            // aapt resource value: 0x7f08000a
            public const int abc_btn_check_material_anim = 2131165194;
            
            // aapt resource value: 0x7f08000b
            public const int abc_btn_check_to_on_mtrl_000 = 2131165195;
            
            // aapt resource value: 0x7f08000c
            public const int abc_btn_check_to_on_mtrl_015 = 2131165196;
            
            // aapt resource value: 0x7f08000d
            public const int abc_btn_colored_material = 2131165197;
            
            // aapt resource value: 0x7f08000e
            public const int abc_btn_default_mtrl_shape = 2131165198;
            
            // aapt resource value: 0x7f08000f
            public const int abc_btn_radio_material = 2131165199;
            
            // aapt resource value: 0x7f080010
            public const int abc_btn_radio_material_anim = 2131165200;
            
            // aapt resource value: 0x7f080011
            public const int abc_btn_radio_to_on_mtrl_000 = 2131165201;
            
            // aapt resource value: 0x7f080012
            public const int abc_btn_radio_to_on_mtrl_015 = 2131165202;
            
            // aapt resource value: 0x7f080013
            public const int abc_btn_switch_to_on_mtrl_00001 = 2131165203;
            
            // aapt resource value: 0x7f080014
            public const int abc_btn_switch_to_on_mtrl_00012 = 2131165204;
            
            // aapt resource value: 0x7f080015
            public const int abc_cab_background_internal_bg = 2131165205;
            
            // aapt resource value: 0x7f080016
            public const int abc_cab_background_top_material = 2131165206;
            
            // aapt resource value: 0x7f080017
            public const int abc_cab_background_top_mtrl_alpha = 2131165207;
            
            // aapt resource value: 0x7f080018
            public const int abc_control_background_material = 2131165208;
            
            // aapt resource value: 0x7f080019
            public const int abc_dialog_material_background = 2131165209;
            
            // aapt resource value: 0x7f08001a
            public const int abc_edit_text_material = 2131165210;
            
            // aapt resource value: 0x7f08001b
            public const int abc_ic_ab_back_material = 2131165211;
            
            // aapt resource value: 0x7f08001c
            public const int abc_ic_arrow_drop_right_black_24dp = 2131165212;
            
            // aapt resource value: 0x7f08001d
            public const int abc_ic_clear_material = 2131165213;
            
            // aapt resource value: 0x7f08001e
            public const int abc_ic_commit_search_api_mtrl_alpha = 2131165214;
            
            // aapt resource value: 0x7f08001f
            public const int abc_ic_go_search_api_material = 2131165215;
            
            // aapt resource value: 0x7f080020
            public const int abc_ic_menu_copy_mtrl_am_alpha = 2131165216;
            
            // aapt resource value: 0x7f080021
            public const int abc_ic_menu_cut_mtrl_alpha = 2131165217;
            
            // aapt resource value: 0x7f080022
            public const int abc_ic_menu_overflow_material = 2131165218;
            
            // aapt resource value: 0x7f080023
            public const int abc_ic_menu_paste_mtrl_am_alpha = 2131165219;
            
            // aapt resource value: 0x7f080024
            public const int abc_ic_menu_selectall_mtrl_alpha = 2131165220;
            
            // aapt resource value: 0x7f080025
            public const int abc_ic_menu_share_mtrl_alpha = 2131165221;
            
            // aapt resource value: 0x7f080026
            public const int abc_ic_search_api_material = 2131165222;
            
            // aapt resource value: 0x7f080027
            public const int abc_ic_star_black_16dp = 2131165223;
            
            // aapt resource value: 0x7f080028
            public const int abc_ic_star_black_36dp = 2131165224;
            
            // aapt resource value: 0x7f080029
            public const int abc_ic_star_black_48dp = 2131165225;
            
            // aapt resource value: 0x7f08002a
            public const int abc_ic_star_half_black_16dp = 2131165226;
            
            // aapt resource value: 0x7f08002b
            public const int abc_ic_star_half_black_36dp = 2131165227;
            
            // aapt resource value: 0x7f08002c
            public const int abc_ic_star_half_black_48dp = 2131165228;
            
            // aapt resource value: 0x7f08002d
            public const int abc_ic_voice_search_api_material = 2131165229;
            
            // aapt resource value: 0x7f08002e
            public const int abc_item_background_holo_dark = 2131165230;
            
            // aapt resource value: 0x7f08002f
            public const int abc_item_background_holo_light = 2131165231;
            
            // aapt resource value: 0x7f080030
            public const int abc_list_divider_material = 2131165232;
            
            // aapt resource value: 0x7f080031
            public const int abc_list_divider_mtrl_alpha = 2131165233;
            
            // aapt resource value: 0x7f080032
            public const int abc_list_focused_holo = 2131165234;
            
            // aapt resource value: 0x7f080033
            public const int abc_list_longpressed_holo = 2131165235;
            
            // aapt resource value: 0x7f080034
            public const int abc_list_pressed_holo_dark = 2131165236;
            
            // aapt resource value: 0x7f080035
            public const int abc_list_pressed_holo_light = 2131165237;
            
            // aapt resource value: 0x7f080036
            public const int abc_list_selector_background_transition_holo_dark = 2131165238;
            
            // aapt resource value: 0x7f080037
            public const int abc_list_selector_background_transition_holo_light = 2131165239;
            
            // aapt resource value: 0x7f080038
            public const int abc_list_selector_disabled_holo_dark = 2131165240;
            
            // aapt resource value: 0x7f080039
            public const int abc_list_selector_disabled_holo_light = 2131165241;
            
            // aapt resource value: 0x7f08003a
            public const int abc_list_selector_holo_dark = 2131165242;
            
            // aapt resource value: 0x7f08003b
            public const int abc_list_selector_holo_light = 2131165243;
            
            // aapt resource value: 0x7f08003c
            public const int abc_menu_hardkey_panel_mtrl_mult = 2131165244;
            
            // aapt resource value: 0x7f08003d
            public const int abc_popup_background_mtrl_mult = 2131165245;
            
            // aapt resource value: 0x7f08003e
            public const int abc_ratingbar_indicator_material = 2131165246;
            
            // aapt resource value: 0x7f08003f
            public const int abc_ratingbar_material = 2131165247;
            
            // aapt resource value: 0x7f080040
            public const int abc_ratingbar_small_material = 2131165248;
            
            // aapt resource value: 0x7f080041
            public const int abc_scrubber_control_off_mtrl_alpha = 2131165249;
            
            // aapt resource value: 0x7f080042
            public const int abc_scrubber_control_to_pressed_mtrl_000 = 2131165250;
            
            // aapt resource value: 0x7f080043
            public const int abc_scrubber_control_to_pressed_mtrl_005 = 2131165251;
            
            // aapt resource value: 0x7f080044
            public const int abc_scrubber_primary_mtrl_alpha = 2131165252;
            
            // aapt resource value: 0x7f080045
            public const int abc_scrubber_track_mtrl_alpha = 2131165253;
            
            // aapt resource value: 0x7f080046
            public const int abc_seekbar_thumb_material = 2131165254;
            
            // aapt resource value: 0x7f080047
            public const int abc_seekbar_tick_mark_material = 2131165255;
            
            // aapt resource value: 0x7f080048
            public const int abc_seekbar_track_material = 2131165256;
            
            // aapt resource value: 0x7f080049
            public const int abc_spinner_mtrl_am_alpha = 2131165257;
            
            // aapt resource value: 0x7f08004a
            public const int abc_spinner_textfield_background_material = 2131165258;
            
            // aapt resource value: 0x7f08004b
            public const int abc_switch_thumb_material = 2131165259;
            
            // aapt resource value: 0x7f08004c
            public const int abc_switch_track_mtrl_alpha = 2131165260;
            
            // aapt resource value: 0x7f08004d
            public const int abc_tab_indicator_material = 2131165261;
            
            // aapt resource value: 0x7f08004e
            public const int abc_tab_indicator_mtrl_alpha = 2131165262;
            
            // aapt resource value: 0x7f080056
            public const int abc_textfield_activated_mtrl_alpha = 2131165270;
            
            // aapt resource value: 0x7f080057
            public const int abc_textfield_default_mtrl_alpha = 2131165271;
            
            // aapt resource value: 0x7f080058
            public const int abc_textfield_search_activated_mtrl_alpha = 2131165272;
            
            // aapt resource value: 0x7f080059
            public const int abc_textfield_search_default_mtrl_alpha = 2131165273;
            
            // aapt resource value: 0x7f08005a
            public const int abc_textfield_search_material = 2131165274;
            
            // aapt resource value: 0x7f08004f
            public const int abc_text_cursor_material = 2131165263;
            
            // aapt resource value: 0x7f080050
            public const int abc_text_select_handle_left_mtrl_dark = 2131165264;
            
            // aapt resource value: 0x7f080051
            public const int abc_text_select_handle_left_mtrl_light = 2131165265;
            
            // aapt resource value: 0x7f080052
            public const int abc_text_select_handle_middle_mtrl_dark = 2131165266;
            
            // aapt resource value: 0x7f080053
            public const int abc_text_select_handle_middle_mtrl_light = 2131165267;
            
            // aapt resource value: 0x7f080054
            public const int abc_text_select_handle_right_mtrl_dark = 2131165268;
            
            // aapt resource value: 0x7f080055
            public const int abc_text_select_handle_right_mtrl_light = 2131165269;
            
            // aapt resource value: 0x7f08005b
            public const int abc_vector_test = 2131165275;
            
            // aapt resource value: 0x7f08005c
            public const int Add = 2131165276;
            
            // aapt resource value: 0x7f08005e
            public const int AddNote = 2131165278;
            
            // aapt resource value: 0x7f08005f
            public const int AddSolution = 2131165279;
            
            // aapt resource value: 0x7f080060
            public const int AddSolution1 = 2131165280;
            
            // aapt resource value: 0x7f08005d
            public const int add_note = 2131165277;
            
            // aapt resource value: 0x7f080061
            public const int Attached = 2131165281;
            
            // aapt resource value: 0x7f080062
            public const int Attached1 = 2131165282;
            
            // aapt resource value: 0x7f080063
            public const int AvatarBlue = 2131165283;
            
            // aapt resource value: 0x7f080064
            public const int avd_hide_password = 2131165284;
            
            // aapt resource value: 0x7f080065
            public const int avd_show_password = 2131165285;
            
            // aapt resource value: 0x7f080066
            public const int Back = 2131165286;
            
            // aapt resource value: 0x7f080068
            public const int background_splash = 2131165288;
            
            // aapt resource value: 0x7f080067
            public const int back_icon = 2131165287;
            
            // aapt resource value: 0x7f080069
            public const int barcode_scan_30 = 2131165289;
            
            // aapt resource value: 0x7f08006a
            public const int barcode_scan_60 = 2131165290;
            
            // aapt resource value: 0x7f08006b
            public const int barcode_scan_90 = 2131165291;
            
            // aapt resource value: 0x7f08006c
            public const int btn_checkbox_checked_mtrl = 2131165292;
            
            // aapt resource value: 0x7f08006d
            public const int btn_checkbox_checked_to_unchecked_mtrl_animation = 2131165293;
            
            // aapt resource value: 0x7f08006e
            public const int btn_checkbox_unchecked_mtrl = 2131165294;
            
            // aapt resource value: 0x7f08006f
            public const int btn_checkbox_unchecked_to_checked_mtrl_animation = 2131165295;
            
            // aapt resource value: 0x7f080070
            public const int btn_radio_off_mtrl = 2131165296;
            
            // aapt resource value: 0x7f080071
            public const int btn_radio_off_to_on_mtrl_animation = 2131165297;
            
            // aapt resource value: 0x7f080072
            public const int btn_radio_on_mtrl = 2131165298;
            
            // aapt resource value: 0x7f080073
            public const int btn_radio_on_to_off_mtrl_animation = 2131165299;
            
            // aapt resource value: 0x7f080074
            public const int Call = 2131165300;
            
            // aapt resource value: 0x7f080075
            public const int Call1 = 2131165301;
            
            // aapt resource value: 0x7f080076
            public const int Cancel = 2131165302;
            
            // aapt resource value: 0x7f080077
            public const int Close = 2131165303;
            
            // aapt resource value: 0x7f080078
            public const int continue_icon = 2131165304;
            
            // aapt resource value: 0x7f080079
            public const int correct_icon = 2131165305;
            
            // aapt resource value: 0x7f08007a
            public const int Delete = 2131165306;
            
            // aapt resource value: 0x7f08007b
            public const int design_bottom_navigation_item_background = 2131165307;
            
            // aapt resource value: 0x7f08007c
            public const int design_fab_background = 2131165308;
            
            // aapt resource value: 0x7f08007d
            public const int design_ic_visibility = 2131165309;
            
            // aapt resource value: 0x7f08007e
            public const int design_ic_visibility_off = 2131165310;
            
            // aapt resource value: 0x7f08007f
            public const int design_password_eye = 2131165311;
            
            // aapt resource value: 0x7f080080
            public const int design_snackbar_background = 2131165312;
            
            // aapt resource value: 0x7f080081
            public const int domain_url = 2131165313;
            
            // aapt resource value: 0x7f080082
            public const int domain_url_landscape = 2131165314;
            
            // aapt resource value: 0x7f080083
            public const int downArrow = 2131165315;
            
            // aapt resource value: 0x7f080084
            public const int droupdown_title = 2131165316;
            
            // aapt resource value: 0x7f080085
            public const int Edit = 2131165317;
            
            // aapt resource value: 0x7f080086
            public const int Ellipsis = 2131165318;
            
            // aapt resource value: 0x7f080087
            public const int Email = 2131165319;
            
            // aapt resource value: 0x7f080088
            public const int end_user = 2131165320;
            
            // aapt resource value: 0x7f080089
            public const int entry_url_icon = 2131165321;
            
            // aapt resource value: 0x7f08008a
            public const int Expanded = 2131165322;
            
            // aapt resource value: 0x7f08008b
            public const int Filter = 2131165323;
            
            // aapt resource value: 0x7f08008c
            public const int Forward = 2131165324;
            
            // aapt resource value: 0x7f08008d
            public const int group = 2131165325;
            
            // aapt resource value: 0x7f08008e
            public const int helpdesk_active = 2131165326;
            
            // aapt resource value: 0x7f08008f
            public const int helpdesk_inactive = 2131165327;
            
            // aapt resource value: 0x7f080090
            public const int HidePass = 2131165328;
            
            // aapt resource value: 0x7f080091
            public const int High = 2131165329;
            
            // aapt resource value: 0x7f080092
            public const int ic_audiotrack_dark = 2131165330;
            
            // aapt resource value: 0x7f080093
            public const int ic_audiotrack_light = 2131165331;
            
            // aapt resource value: 0x7f080094
            public const int ic_checked_checkbox = 2131165332;
            
            // aapt resource value: 0x7f080095
            public const int ic_dialog_close_dark = 2131165333;
            
            // aapt resource value: 0x7f080096
            public const int ic_dialog_close_light = 2131165334;
            
            // aapt resource value: 0x7f080097
            public const int ic_group_collapse_00 = 2131165335;
            
            // aapt resource value: 0x7f080098
            public const int ic_group_collapse_01 = 2131165336;
            
            // aapt resource value: 0x7f080099
            public const int ic_group_collapse_02 = 2131165337;
            
            // aapt resource value: 0x7f08009a
            public const int ic_group_collapse_03 = 2131165338;
            
            // aapt resource value: 0x7f08009b
            public const int ic_group_collapse_04 = 2131165339;
            
            // aapt resource value: 0x7f08009c
            public const int ic_group_collapse_05 = 2131165340;
            
            // aapt resource value: 0x7f08009d
            public const int ic_group_collapse_06 = 2131165341;
            
            // aapt resource value: 0x7f08009e
            public const int ic_group_collapse_07 = 2131165342;
            
            // aapt resource value: 0x7f08009f
            public const int ic_group_collapse_08 = 2131165343;
            
            // aapt resource value: 0x7f0800a0
            public const int ic_group_collapse_09 = 2131165344;
            
            // aapt resource value: 0x7f0800a1
            public const int ic_group_collapse_10 = 2131165345;
            
            // aapt resource value: 0x7f0800a2
            public const int ic_group_collapse_11 = 2131165346;
            
            // aapt resource value: 0x7f0800a3
            public const int ic_group_collapse_12 = 2131165347;
            
            // aapt resource value: 0x7f0800a4
            public const int ic_group_collapse_13 = 2131165348;
            
            // aapt resource value: 0x7f0800a5
            public const int ic_group_collapse_14 = 2131165349;
            
            // aapt resource value: 0x7f0800a6
            public const int ic_group_collapse_15 = 2131165350;
            
            // aapt resource value: 0x7f0800a7
            public const int ic_group_expand_00 = 2131165351;
            
            // aapt resource value: 0x7f0800a8
            public const int ic_group_expand_01 = 2131165352;
            
            // aapt resource value: 0x7f0800a9
            public const int ic_group_expand_02 = 2131165353;
            
            // aapt resource value: 0x7f0800aa
            public const int ic_group_expand_03 = 2131165354;
            
            // aapt resource value: 0x7f0800ab
            public const int ic_group_expand_04 = 2131165355;
            
            // aapt resource value: 0x7f0800ac
            public const int ic_group_expand_05 = 2131165356;
            
            // aapt resource value: 0x7f0800ad
            public const int ic_group_expand_06 = 2131165357;
            
            // aapt resource value: 0x7f0800ae
            public const int ic_group_expand_07 = 2131165358;
            
            // aapt resource value: 0x7f0800af
            public const int ic_group_expand_08 = 2131165359;
            
            // aapt resource value: 0x7f0800b0
            public const int ic_group_expand_09 = 2131165360;
            
            // aapt resource value: 0x7f0800b1
            public const int ic_group_expand_10 = 2131165361;
            
            // aapt resource value: 0x7f0800b2
            public const int ic_group_expand_11 = 2131165362;
            
            // aapt resource value: 0x7f0800b3
            public const int ic_group_expand_12 = 2131165363;
            
            // aapt resource value: 0x7f0800b4
            public const int ic_group_expand_13 = 2131165364;
            
            // aapt resource value: 0x7f0800b5
            public const int ic_group_expand_14 = 2131165365;
            
            // aapt resource value: 0x7f0800b6
            public const int ic_group_expand_15 = 2131165366;
            
            // aapt resource value: 0x7f0800b7
            public const int ic_launcher = 2131165367;
            
            // aapt resource value: 0x7f0800b8
            public const int ic_media_pause_dark = 2131165368;
            
            // aapt resource value: 0x7f0800b9
            public const int ic_media_pause_light = 2131165369;
            
            // aapt resource value: 0x7f0800ba
            public const int ic_media_play_dark = 2131165370;
            
            // aapt resource value: 0x7f0800bb
            public const int ic_media_play_light = 2131165371;
            
            // aapt resource value: 0x7f0800bc
            public const int ic_media_stop_dark = 2131165372;
            
            // aapt resource value: 0x7f0800bd
            public const int ic_media_stop_light = 2131165373;
            
            // aapt resource value: 0x7f0800be
            public const int ic_mr_button_connected_00_dark = 2131165374;
            
            // aapt resource value: 0x7f0800bf
            public const int ic_mr_button_connected_00_light = 2131165375;
            
            // aapt resource value: 0x7f0800c0
            public const int ic_mr_button_connected_01_dark = 2131165376;
            
            // aapt resource value: 0x7f0800c1
            public const int ic_mr_button_connected_01_light = 2131165377;
            
            // aapt resource value: 0x7f0800c2
            public const int ic_mr_button_connected_02_dark = 2131165378;
            
            // aapt resource value: 0x7f0800c3
            public const int ic_mr_button_connected_02_light = 2131165379;
            
            // aapt resource value: 0x7f0800c4
            public const int ic_mr_button_connected_03_dark = 2131165380;
            
            // aapt resource value: 0x7f0800c5
            public const int ic_mr_button_connected_03_light = 2131165381;
            
            // aapt resource value: 0x7f0800c6
            public const int ic_mr_button_connected_04_dark = 2131165382;
            
            // aapt resource value: 0x7f0800c7
            public const int ic_mr_button_connected_04_light = 2131165383;
            
            // aapt resource value: 0x7f0800c8
            public const int ic_mr_button_connected_05_dark = 2131165384;
            
            // aapt resource value: 0x7f0800c9
            public const int ic_mr_button_connected_05_light = 2131165385;
            
            // aapt resource value: 0x7f0800ca
            public const int ic_mr_button_connected_06_dark = 2131165386;
            
            // aapt resource value: 0x7f0800cb
            public const int ic_mr_button_connected_06_light = 2131165387;
            
            // aapt resource value: 0x7f0800cc
            public const int ic_mr_button_connected_07_dark = 2131165388;
            
            // aapt resource value: 0x7f0800cd
            public const int ic_mr_button_connected_07_light = 2131165389;
            
            // aapt resource value: 0x7f0800ce
            public const int ic_mr_button_connected_08_dark = 2131165390;
            
            // aapt resource value: 0x7f0800cf
            public const int ic_mr_button_connected_08_light = 2131165391;
            
            // aapt resource value: 0x7f0800d0
            public const int ic_mr_button_connected_09_dark = 2131165392;
            
            // aapt resource value: 0x7f0800d1
            public const int ic_mr_button_connected_09_light = 2131165393;
            
            // aapt resource value: 0x7f0800d2
            public const int ic_mr_button_connected_10_dark = 2131165394;
            
            // aapt resource value: 0x7f0800d3
            public const int ic_mr_button_connected_10_light = 2131165395;
            
            // aapt resource value: 0x7f0800d4
            public const int ic_mr_button_connected_11_dark = 2131165396;
            
            // aapt resource value: 0x7f0800d5
            public const int ic_mr_button_connected_11_light = 2131165397;
            
            // aapt resource value: 0x7f0800d6
            public const int ic_mr_button_connected_12_dark = 2131165398;
            
            // aapt resource value: 0x7f0800d7
            public const int ic_mr_button_connected_12_light = 2131165399;
            
            // aapt resource value: 0x7f0800d8
            public const int ic_mr_button_connected_13_dark = 2131165400;
            
            // aapt resource value: 0x7f0800d9
            public const int ic_mr_button_connected_13_light = 2131165401;
            
            // aapt resource value: 0x7f0800da
            public const int ic_mr_button_connected_14_dark = 2131165402;
            
            // aapt resource value: 0x7f0800db
            public const int ic_mr_button_connected_14_light = 2131165403;
            
            // aapt resource value: 0x7f0800dc
            public const int ic_mr_button_connected_15_dark = 2131165404;
            
            // aapt resource value: 0x7f0800dd
            public const int ic_mr_button_connected_15_light = 2131165405;
            
            // aapt resource value: 0x7f0800de
            public const int ic_mr_button_connected_16_dark = 2131165406;
            
            // aapt resource value: 0x7f0800df
            public const int ic_mr_button_connected_16_light = 2131165407;
            
            // aapt resource value: 0x7f0800e0
            public const int ic_mr_button_connected_17_dark = 2131165408;
            
            // aapt resource value: 0x7f0800e1
            public const int ic_mr_button_connected_17_light = 2131165409;
            
            // aapt resource value: 0x7f0800e2
            public const int ic_mr_button_connected_18_dark = 2131165410;
            
            // aapt resource value: 0x7f0800e3
            public const int ic_mr_button_connected_18_light = 2131165411;
            
            // aapt resource value: 0x7f0800e4
            public const int ic_mr_button_connected_19_dark = 2131165412;
            
            // aapt resource value: 0x7f0800e5
            public const int ic_mr_button_connected_19_light = 2131165413;
            
            // aapt resource value: 0x7f0800e6
            public const int ic_mr_button_connected_20_dark = 2131165414;
            
            // aapt resource value: 0x7f0800e7
            public const int ic_mr_button_connected_20_light = 2131165415;
            
            // aapt resource value: 0x7f0800e8
            public const int ic_mr_button_connected_21_dark = 2131165416;
            
            // aapt resource value: 0x7f0800e9
            public const int ic_mr_button_connected_21_light = 2131165417;
            
            // aapt resource value: 0x7f0800ea
            public const int ic_mr_button_connected_22_dark = 2131165418;
            
            // aapt resource value: 0x7f0800eb
            public const int ic_mr_button_connected_22_light = 2131165419;
            
            // aapt resource value: 0x7f0800ec
            public const int ic_mr_button_connected_23_dark = 2131165420;
            
            // aapt resource value: 0x7f0800ed
            public const int ic_mr_button_connected_23_light = 2131165421;
            
            // aapt resource value: 0x7f0800ee
            public const int ic_mr_button_connected_24_dark = 2131165422;
            
            // aapt resource value: 0x7f0800ef
            public const int ic_mr_button_connected_24_light = 2131165423;
            
            // aapt resource value: 0x7f0800f0
            public const int ic_mr_button_connected_25_dark = 2131165424;
            
            // aapt resource value: 0x7f0800f1
            public const int ic_mr_button_connected_25_light = 2131165425;
            
            // aapt resource value: 0x7f0800f2
            public const int ic_mr_button_connected_26_dark = 2131165426;
            
            // aapt resource value: 0x7f0800f3
            public const int ic_mr_button_connected_26_light = 2131165427;
            
            // aapt resource value: 0x7f0800f4
            public const int ic_mr_button_connected_27_dark = 2131165428;
            
            // aapt resource value: 0x7f0800f5
            public const int ic_mr_button_connected_27_light = 2131165429;
            
            // aapt resource value: 0x7f0800f6
            public const int ic_mr_button_connected_28_dark = 2131165430;
            
            // aapt resource value: 0x7f0800f7
            public const int ic_mr_button_connected_28_light = 2131165431;
            
            // aapt resource value: 0x7f0800f8
            public const int ic_mr_button_connected_29_dark = 2131165432;
            
            // aapt resource value: 0x7f0800f9
            public const int ic_mr_button_connected_29_light = 2131165433;
            
            // aapt resource value: 0x7f0800fa
            public const int ic_mr_button_connected_30_dark = 2131165434;
            
            // aapt resource value: 0x7f0800fb
            public const int ic_mr_button_connected_30_light = 2131165435;
            
            // aapt resource value: 0x7f0800fc
            public const int ic_mr_button_connecting_00_dark = 2131165436;
            
            // aapt resource value: 0x7f0800fd
            public const int ic_mr_button_connecting_00_light = 2131165437;
            
            // aapt resource value: 0x7f0800fe
            public const int ic_mr_button_connecting_01_dark = 2131165438;
            
            // aapt resource value: 0x7f0800ff
            public const int ic_mr_button_connecting_01_light = 2131165439;
            
            // aapt resource value: 0x7f080100
            public const int ic_mr_button_connecting_02_dark = 2131165440;
            
            // aapt resource value: 0x7f080101
            public const int ic_mr_button_connecting_02_light = 2131165441;
            
            // aapt resource value: 0x7f080102
            public const int ic_mr_button_connecting_03_dark = 2131165442;
            
            // aapt resource value: 0x7f080103
            public const int ic_mr_button_connecting_03_light = 2131165443;
            
            // aapt resource value: 0x7f080104
            public const int ic_mr_button_connecting_04_dark = 2131165444;
            
            // aapt resource value: 0x7f080105
            public const int ic_mr_button_connecting_04_light = 2131165445;
            
            // aapt resource value: 0x7f080106
            public const int ic_mr_button_connecting_05_dark = 2131165446;
            
            // aapt resource value: 0x7f080107
            public const int ic_mr_button_connecting_05_light = 2131165447;
            
            // aapt resource value: 0x7f080108
            public const int ic_mr_button_connecting_06_dark = 2131165448;
            
            // aapt resource value: 0x7f080109
            public const int ic_mr_button_connecting_06_light = 2131165449;
            
            // aapt resource value: 0x7f08010a
            public const int ic_mr_button_connecting_07_dark = 2131165450;
            
            // aapt resource value: 0x7f08010b
            public const int ic_mr_button_connecting_07_light = 2131165451;
            
            // aapt resource value: 0x7f08010c
            public const int ic_mr_button_connecting_08_dark = 2131165452;
            
            // aapt resource value: 0x7f08010d
            public const int ic_mr_button_connecting_08_light = 2131165453;
            
            // aapt resource value: 0x7f08010e
            public const int ic_mr_button_connecting_09_dark = 2131165454;
            
            // aapt resource value: 0x7f08010f
            public const int ic_mr_button_connecting_09_light = 2131165455;
            
            // aapt resource value: 0x7f080110
            public const int ic_mr_button_connecting_10_dark = 2131165456;
            
            // aapt resource value: 0x7f080111
            public const int ic_mr_button_connecting_10_light = 2131165457;
            
            // aapt resource value: 0x7f080112
            public const int ic_mr_button_connecting_11_dark = 2131165458;
            
            // aapt resource value: 0x7f080113
            public const int ic_mr_button_connecting_11_light = 2131165459;
            
            // aapt resource value: 0x7f080114
            public const int ic_mr_button_connecting_12_dark = 2131165460;
            
            // aapt resource value: 0x7f080115
            public const int ic_mr_button_connecting_12_light = 2131165461;
            
            // aapt resource value: 0x7f080116
            public const int ic_mr_button_connecting_13_dark = 2131165462;
            
            // aapt resource value: 0x7f080117
            public const int ic_mr_button_connecting_13_light = 2131165463;
            
            // aapt resource value: 0x7f080118
            public const int ic_mr_button_connecting_14_dark = 2131165464;
            
            // aapt resource value: 0x7f080119
            public const int ic_mr_button_connecting_14_light = 2131165465;
            
            // aapt resource value: 0x7f08011a
            public const int ic_mr_button_connecting_15_dark = 2131165466;
            
            // aapt resource value: 0x7f08011b
            public const int ic_mr_button_connecting_15_light = 2131165467;
            
            // aapt resource value: 0x7f08011c
            public const int ic_mr_button_connecting_16_dark = 2131165468;
            
            // aapt resource value: 0x7f08011d
            public const int ic_mr_button_connecting_16_light = 2131165469;
            
            // aapt resource value: 0x7f08011e
            public const int ic_mr_button_connecting_17_dark = 2131165470;
            
            // aapt resource value: 0x7f08011f
            public const int ic_mr_button_connecting_17_light = 2131165471;
            
            // aapt resource value: 0x7f080120
            public const int ic_mr_button_connecting_18_dark = 2131165472;
            
            // aapt resource value: 0x7f080121
            public const int ic_mr_button_connecting_18_light = 2131165473;
            
            // aapt resource value: 0x7f080122
            public const int ic_mr_button_connecting_19_dark = 2131165474;
            
            // aapt resource value: 0x7f080123
            public const int ic_mr_button_connecting_19_light = 2131165475;
            
            // aapt resource value: 0x7f080124
            public const int ic_mr_button_connecting_20_dark = 2131165476;
            
            // aapt resource value: 0x7f080125
            public const int ic_mr_button_connecting_20_light = 2131165477;
            
            // aapt resource value: 0x7f080126
            public const int ic_mr_button_connecting_21_dark = 2131165478;
            
            // aapt resource value: 0x7f080127
            public const int ic_mr_button_connecting_21_light = 2131165479;
            
            // aapt resource value: 0x7f080128
            public const int ic_mr_button_connecting_22_dark = 2131165480;
            
            // aapt resource value: 0x7f080129
            public const int ic_mr_button_connecting_22_light = 2131165481;
            
            // aapt resource value: 0x7f08012a
            public const int ic_mr_button_connecting_23_dark = 2131165482;
            
            // aapt resource value: 0x7f08012b
            public const int ic_mr_button_connecting_23_light = 2131165483;
            
            // aapt resource value: 0x7f08012c
            public const int ic_mr_button_connecting_24_dark = 2131165484;
            
            // aapt resource value: 0x7f08012d
            public const int ic_mr_button_connecting_24_light = 2131165485;
            
            // aapt resource value: 0x7f08012e
            public const int ic_mr_button_connecting_25_dark = 2131165486;
            
            // aapt resource value: 0x7f08012f
            public const int ic_mr_button_connecting_25_light = 2131165487;
            
            // aapt resource value: 0x7f080130
            public const int ic_mr_button_connecting_26_dark = 2131165488;
            
            // aapt resource value: 0x7f080131
            public const int ic_mr_button_connecting_26_light = 2131165489;
            
            // aapt resource value: 0x7f080132
            public const int ic_mr_button_connecting_27_dark = 2131165490;
            
            // aapt resource value: 0x7f080133
            public const int ic_mr_button_connecting_27_light = 2131165491;
            
            // aapt resource value: 0x7f080134
            public const int ic_mr_button_connecting_28_dark = 2131165492;
            
            // aapt resource value: 0x7f080135
            public const int ic_mr_button_connecting_28_light = 2131165493;
            
            // aapt resource value: 0x7f080136
            public const int ic_mr_button_connecting_29_dark = 2131165494;
            
            // aapt resource value: 0x7f080137
            public const int ic_mr_button_connecting_29_light = 2131165495;
            
            // aapt resource value: 0x7f080138
            public const int ic_mr_button_connecting_30_dark = 2131165496;
            
            // aapt resource value: 0x7f080139
            public const int ic_mr_button_connecting_30_light = 2131165497;
            
            // aapt resource value: 0x7f08013a
            public const int ic_mr_button_disabled_dark = 2131165498;
            
            // aapt resource value: 0x7f08013b
            public const int ic_mr_button_disabled_light = 2131165499;
            
            // aapt resource value: 0x7f08013c
            public const int ic_mr_button_disconnected_dark = 2131165500;
            
            // aapt resource value: 0x7f08013d
            public const int ic_mr_button_disconnected_light = 2131165501;
            
            // aapt resource value: 0x7f08013e
            public const int ic_mr_button_grey = 2131165502;
            
            // aapt resource value: 0x7f08013f
            public const int ic_mtrl_chip_checked_black = 2131165503;
            
            // aapt resource value: 0x7f080140
            public const int ic_mtrl_chip_checked_circle = 2131165504;
            
            // aapt resource value: 0x7f080141
            public const int ic_mtrl_chip_close_circle = 2131165505;
            
            // aapt resource value: 0x7f080142
            public const int ic_unchecked_checkbox = 2131165506;
            
            // aapt resource value: 0x7f080143
            public const int ic_vol_mute = 2131165507;
            
            // aapt resource value: 0x7f080144
            public const int ic_vol_type_speaker_dark = 2131165508;
            
            // aapt resource value: 0x7f080145
            public const int ic_vol_type_speaker_group_dark = 2131165509;
            
            // aapt resource value: 0x7f080146
            public const int ic_vol_type_speaker_group_light = 2131165510;
            
            // aapt resource value: 0x7f080147
            public const int ic_vol_type_speaker_light = 2131165511;
            
            // aapt resource value: 0x7f080148
            public const int ic_vol_type_tv_dark = 2131165512;
            
            // aapt resource value: 0x7f080149
            public const int ic_vol_type_tv_light = 2131165513;
            
            // aapt resource value: 0x7f08014a
            public const int ic_vol_unmute = 2131165514;
            
            // aapt resource value: 0x7f08014b
            public const int laptop_mac = 2131165515;
            
            // aapt resource value: 0x7f08014c
            public const int leftArrow = 2131165516;
            
            // aapt resource value: 0x7f08014d
            public const int Link = 2131165517;
            
            // aapt resource value: 0x7f08014e
            public const int logo = 2131165518;
            
            // aapt resource value: 0x7f08014f
            public const int logout = 2131165519;
            
            // aapt resource value: 0x7f080150
            public const int Low = 2131165520;
            
            // aapt resource value: 0x7f080151
            public const int Medium = 2131165521;
            
            // aapt resource value: 0x7f080152
            public const int Menu = 2131165522;
            
            // aapt resource value: 0x7f080153
            public const int mr_button_connected_dark = 2131165523;
            
            // aapt resource value: 0x7f080154
            public const int mr_button_connected_light = 2131165524;
            
            // aapt resource value: 0x7f080155
            public const int mr_button_connecting_dark = 2131165525;
            
            // aapt resource value: 0x7f080156
            public const int mr_button_connecting_light = 2131165526;
            
            // aapt resource value: 0x7f080157
            public const int mr_button_dark = 2131165527;
            
            // aapt resource value: 0x7f080158
            public const int mr_button_dark_static = 2131165528;
            
            // aapt resource value: 0x7f080159
            public const int mr_button_light = 2131165529;
            
            // aapt resource value: 0x7f08015a
            public const int mr_button_light_static = 2131165530;
            
            // aapt resource value: 0x7f08015b
            public const int mr_cast_checkbox = 2131165531;
            
            // aapt resource value: 0x7f08015c
            public const int mr_cast_group_seekbar_track = 2131165532;
            
            // aapt resource value: 0x7f08015d
            public const int mr_cast_mute_button = 2131165533;
            
            // aapt resource value: 0x7f08015e
            public const int mr_cast_route_seekbar_track = 2131165534;
            
            // aapt resource value: 0x7f08015f
            public const int mr_cast_stop = 2131165535;
            
            // aapt resource value: 0x7f080160
            public const int mr_cast_thumb = 2131165536;
            
            // aapt resource value: 0x7f080161
            public const int mr_dialog_close_dark = 2131165537;
            
            // aapt resource value: 0x7f080162
            public const int mr_dialog_close_light = 2131165538;
            
            // aapt resource value: 0x7f080163
            public const int mr_dialog_material_background_dark = 2131165539;
            
            // aapt resource value: 0x7f080164
            public const int mr_dialog_material_background_light = 2131165540;
            
            // aapt resource value: 0x7f080165
            public const int mr_group_collapse = 2131165541;
            
            // aapt resource value: 0x7f080166
            public const int mr_group_expand = 2131165542;
            
            // aapt resource value: 0x7f080167
            public const int mr_media_pause_dark = 2131165543;
            
            // aapt resource value: 0x7f080168
            public const int mr_media_pause_light = 2131165544;
            
            // aapt resource value: 0x7f080169
            public const int mr_media_play_dark = 2131165545;
            
            // aapt resource value: 0x7f08016a
            public const int mr_media_play_light = 2131165546;
            
            // aapt resource value: 0x7f08016b
            public const int mr_media_stop_dark = 2131165547;
            
            // aapt resource value: 0x7f08016c
            public const int mr_media_stop_light = 2131165548;
            
            // aapt resource value: 0x7f08016d
            public const int mr_vol_type_audiotrack_dark = 2131165549;
            
            // aapt resource value: 0x7f08016e
            public const int mr_vol_type_audiotrack_light = 2131165550;
            
            // aapt resource value: 0x7f08016f
            public const int mtrl_snackbar_background = 2131165551;
            
            // aapt resource value: 0x7f080170
            public const int mtrl_tabs_default_indicator = 2131165552;
            
            // aapt resource value: 0x7f080171
            public const int navigation_empty_icon = 2131165553;
            
            // aapt resource value: 0x7f080172
            public const int NoStar = 2131165554;
            
            // aapt resource value: 0x7f080173
            public const int Notification = 2131165555;
            
            // aapt resource value: 0x7f080174
            public const int Notification1 = 2131165556;
            
            // aapt resource value: 0x7f080180
            public const int notifications_active = 2131165568;
            
            // aapt resource value: 0x7f080181
            public const int notifications_inactive = 2131165569;
            
            // aapt resource value: 0x7f080175
            public const int notification_action_background = 2131165557;
            
            // aapt resource value: 0x7f080176
            public const int notification_bg = 2131165558;
            
            // aapt resource value: 0x7f080177
            public const int notification_bg_low = 2131165559;
            
            // aapt resource value: 0x7f080178
            public const int notification_bg_low_normal = 2131165560;
            
            // aapt resource value: 0x7f080179
            public const int notification_bg_low_pressed = 2131165561;
            
            // aapt resource value: 0x7f08017a
            public const int notification_bg_normal = 2131165562;
            
            // aapt resource value: 0x7f08017b
            public const int notification_bg_normal_pressed = 2131165563;
            
            // aapt resource value: 0x7f08017c
            public const int notification_icon_background = 2131165564;
            
            // aapt resource value: 0x7f08017d
            public const int notification_template_icon_bg = 2131165565;
            
            // aapt resource value: 0x7f08017e
            public const int notification_template_icon_low_bg = 2131165566;
            
            // aapt resource value: 0x7f08017f
            public const int notification_tile_bg = 2131165567;
            
            // aapt resource value: 0x7f080182
            public const int notify_panel_notification_icon_bg = 2131165570;
            
            // aapt resource value: 0x7f080183
            public const int password_icon = 2131165571;
            
            // aapt resource value: 0x7f080184
            public const int Peoples = 2131165572;
            
            // aapt resource value: 0x7f080185
            public const int profile_default_pic = 2131165573;
            
            // aapt resource value: 0x7f080186
            public const int qr_code = 2131165574;
            
            // aapt resource value: 0x7f080187
            public const int Right = 2131165575;
            
            // aapt resource value: 0x7f080188
            public const int Search = 2131165576;
            
            // aapt resource value: 0x7f080189
            public const int Self_Role = 2131165577;
            
            // aapt resource value: 0x7f08018a
            public const int Setting = 2131165578;
            
            // aapt resource value: 0x7f08018b
            public const int Setting1 = 2131165579;
            
            // aapt resource value: 0x7f08018c
            public const int settings_active = 2131165580;
            
            // aapt resource value: 0x7f08018d
            public const int settings_inactive = 2131165581;
            
            // aapt resource value: 0x7f08018e
            public const int shape = 2131165582;
            
            // aapt resource value: 0x7f08018f
            public const int Solution1 = 2131165583;
            
            // aapt resource value: 0x7f080190
            public const int Solutions = 2131165584;
            
            // aapt resource value: 0x7f080191
            public const int solutions_active = 2131165585;
            
            // aapt resource value: 0x7f080192
            public const int solutions_inactive = 2131165586;
            
            // aapt resource value: 0x7f080194
            public const int SplashScreen = 2131165588;
            
            // aapt resource value: 0x7f080193
            public const int splash_landscape = 2131165587;
            
            // aapt resource value: 0x7f080195
            public const int Star = 2131165589;
            
            // aapt resource value: 0x7f080196
            public const int Status = 2131165590;
            
            // aapt resource value: 0x7f080197
            public const int SubMenu = 2131165591;
            
            // aapt resource value: 0x7f080198
            public const int Submenu2 = 2131165592;
            
            // aapt resource value: 0x7f080199
            public const int support_active = 2131165593;
            
            // aapt resource value: 0x7f08019a
            public const int support_inactive = 2131165594;
            
            // aapt resource value: 0x7f08019b
            public const int Technical_Role = 2131165595;
            
            // aapt resource value: 0x7f08019c
            public const int tickets_active = 2131165596;
            
            // aapt resource value: 0x7f08019d
            public const int tickets_inactive = 2131165597;
            
            // aapt resource value: 0x7f08019e
            public const int tooltip_frame_dark = 2131165598;
            
            // aapt resource value: 0x7f08019f
            public const int tooltip_frame_light = 2131165599;
            
            // aapt resource value: 0x7f0801a0
            public const int Tooltip_role = 2131165600;
            
            // aapt resource value: 0x7f0801a1
            public const int Tooltip_role_selected = 2131165601;
            
            // aapt resource value: 0x7f0801a2
            public const int Tooltip_self_role = 2131165602;
            
            // aapt resource value: 0x7f0801a3
            public const int Tooltip_self_role_selected = 2131165603;
            
            // aapt resource value: 0x7f0801a4
            public const int Urgent = 2131165604;
            
            // aapt resource value: 0x7f0801a5
            public const int user_group_icon = 2131165605;
            
            // aapt resource value: 0x7f0801a6
            public const int View = 2131165606;
            
            static Drawable() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Drawable() {
            }
        }
        
        public partial class Styleable {
            
            public static int[] ActionBar;
            
            public static int[] ActionBarLayout;
            
            public static int[] ActionMenuItemView;
            
            public static int[] ActionMenuView;
            
            public static int[] ActionMode;
            
            public static int[] ActivityChooserView;
            
            public static int[] AlertDialog;
            
            public static int[] AnimatedStateListDrawableCompat;
            
            public static int[] AnimatedStateListDrawableItem;
            
            public static int[] AnimatedStateListDrawableTransition;
            
            public static int[] AppBarLayout;
            
            public static int[] AppBarLayoutStates;
            
            public static int[] AppBarLayout_Layout;
            
            public static int[] AppCompatImageView;
            
            public static int[] AppCompatSeekBar;
            
            public static int[] AppCompatTextHelper;
            
            public static int[] AppCompatTextView;
            
            public static int[] AppCompatTheme;
            
            public static int[] BottomAppBar;
            
            public static int[] BottomNavigationView;
            
            public static int[] BottomSheetBehavior_Layout;
            
            public static int[] ButtonBarLayout;
            
            public static int[] CardView;
            
            public static int[] Chip;
            
            public static int[] ChipGroup;
            
            public static int[] CollapsingToolbarLayout;
            
            public static int[] CollapsingToolbarLayout_Layout;
            
            public static int[] ColorStateListItem;
            
            public static int[] CompoundButton;
            
            public static int[] CoordinatorLayout;
            
            public static int[] CoordinatorLayout_Layout;
            
            public static int[] DesignTheme;
            
            public static int[] DrawerArrowToggle;
            
            public static int[] FloatingActionButton;
            
            public static int[] FloatingActionButton_Behavior_Layout;
            
            public static int[] FlowLayout;
            
            public static int[] FontFamily;
            
            public static int[] FontFamilyFont;
            
            public static int[] ForegroundLinearLayout;
            
            public static int[] GradientColor;
            
            public static int[] GradientColorItem;
            
            public static int[] ItemsViewRendererTheme;
            
            public static int[] LinearLayoutCompat;
            
            public static int[] LinearLayoutCompat_Layout;
            
            public static int[] ListPopupWindow;
            
            public static int[] MaterialButton;
            
            public static int[] MaterialCardView;
            
            public static int[] MaterialComponentsTheme;
            
            public static int[] MediaRouteButton;
            
            public static int[] MenuGroup;
            
            public static int[] MenuItem;
            
            public static int[] MenuView;
            
            public static int[] NavigationView;
            
            public static int[] PopupWindow;
            
            public static int[] PopupWindowBackgroundState;
            
            public static int[] RecycleListView;
            
            public static int[] RecyclerView;
            
            public static int[] ScrimInsetsFrameLayout;
            
            public static int[] ScrollingViewBehavior_Layout;
            
            public static int[] ScrollViewRendererTheme;
            
            public static int[] SearchView;
            
            public static int[] Snackbar;
            
            public static int[] SnackbarLayout;
            
            public static int[] Spinner;
            
            public static int[] StateListDrawable;
            
            public static int[] StateListDrawableItem;
            
            public static int[] SwitchCompat;
            
            public static int[] TabItem;
            
            public static int[] TabLayout;
            
            public static int[] TextAppearance;
            
            public static int[] TextInputLayout;
            
            public static int[] ThemeEnforcement;
            
            public static int[] Toolbar;
            
            public static int[] View;
            
            public static int[] ViewBackgroundHelper;
            
            public static int[] ViewStubCompat;
        }
    }
}
#pragma warning restore 1591
