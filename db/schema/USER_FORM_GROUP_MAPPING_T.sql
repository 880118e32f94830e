-- Form groups of a user (UserService.SaveFormGroupMapping, GetUserFormGroups).
create table user_form_group_mapping_t (
    userid    numeric,
    group_id  numeric
);
