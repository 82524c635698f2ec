-- Schema of the administration layer: schema current, the functions its SQL calls, and its tables.
CREATE SCHEMA IF NOT EXISTS current;

CREATE OR REPLACE FUNCTION current.isnull(anycompatible, anycompatible) RETURNS anycompatible
    LANGUAGE sql IMMUTABLE AS 'SELECT COALESCE($1, $2)';

CREATE OR REPLACE FUNCTION current.zero2null(numeric) RETURNS numeric
    LANGUAGE sql IMMUTABLE AS 'SELECT NULLIF($1, 0)';

CREATE TABLE current.system (
    id        integer,
    tents     varchar PRIMARY KEY,
    diengiai  varchar,
    giatri    varchar,
    loai      varchar,
    module    varchar,
    anh       bytea
);

CREATE TABLE current.nhatky (
    taikhoan  varchar,
    ngaygio   timestamp,
    tenmay    varchar,
    hostip    varchar,
    tacvu     varchar,
    bangdl    varchar,
    hoadon    varchar,
    maloi     varchar,
    tenloi    varchar,
    module    varchar,
    noidung   text
);

CREATE TABLE current.dmdantoc (
    madt         varchar PRIMARY KEY,
    tendt        varchar,
    itnguoi      numeric,
    macdinh      numeric,
    ma_medisoft  varchar,
    ma4750       varchar
);

CREATE TABLE current.dmnhanvien (
    manv      varchar PRIMARY KEY,
    holot     varchar,
    ten       varchar,
    taikhoan  varchar
);
