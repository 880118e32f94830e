-- Menu visits (ApplicationMenuService.InsertAccessHistory; UserService.GetFavouriteLinks).
create table sm_user_menu_access_hist_t (
    sequence_no     numeric,
    application_id  numeric,
    menu_id         numeric,
    userid          numeric,
    access_date     timestamp(0)
);
