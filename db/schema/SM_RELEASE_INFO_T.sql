-- Release versions (001 ZealVersionUtility.SetVersion reads the newest row; needs at least one).
create table sm_release_info_t (
    serial_no        numeric,
    release_version  varchar,
    release_date     timestamp(0)
);
