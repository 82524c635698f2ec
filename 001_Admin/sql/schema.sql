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
    manv         varchar PRIMARY KEY,
    manvnb       varchar,
    holot        varchar,
    ten          varchar,
    taikhoan     varchar,
    matkhau      varchar,
    diachi       varchar,
    dienthoainb  varchar,
    mobile       varchar,
    dienthoair   varchar,
    email        varchar,
    chuky        bytea,
    loai         varchar,
    macv         varchar,
    matd         varchar,
    mack         varchar,
    madv         varchar,
    icd          varchar,
    trangthai    varchar,
    duockham     varchar,
    gioitinh     numeric,
    ma_medisoft  varchar
);

CREATE TABLE current.mknhanvien (
    manv        varchar,
    ngaychange  timestamp,
    matkhau     varchar
);

CREATE TABLE current.dmloainv (
    loai      varchar PRIMARY KEY,
    diengiai  varchar
);

CREATE TABLE current.dmchucvu (
    macv   varchar PRIMARY KEY,
    tencv  varchar
);

CREATE TABLE current.dmtrinhdo (
    matd   varchar PRIMARY KEY,
    tentd  varchar
);

CREATE TABLE current.dmchuyenkhoa (
    mack   varchar PRIMARY KEY,
    tenck  varchar
);

CREATE TABLE current.dmtrangthai (
    trangthai  varchar PRIMARY KEY,
    diengiai   varchar
);

CREATE TABLE current.dmdonvi (
    madv           varchar PRIMARY KEY,
    tendv          varchar,
    diachi         varchar,
    dienthoai      varchar,
    loaidv         numeric,
    khoaduoc       numeric,
    dieutri        varchar,
    vietngan       varchar,
    cc             numeric,
    khocp          varchar,
    khuvucdacbiet  numeric,
    dichvu         numeric,
    dvyc           numeric,
    stt_hrm        numeric,
    madvcha        varchar,
    ma_medisoft    varchar,
    xoa            numeric
);

CREATE TABLE current.dmdonvicha (
    madvcha   varchar PRIMARY KEY,
    tendvcha  varchar,
    stt_hrm   numeric
);

CREATE TABLE current.dmkhocp (
    khocp     varchar PRIMARY KEY,
    diengiai  varchar,
    noitru    numeric,
    dongy     numeric,
    khocpc    varchar,
    loai      numeric,
    khoaduoc  numeric
);

CREATE TABLE current.dmkhuvuc (
    makv   varchar PRIMARY KEY,
    tenkv  varchar,
    loai   integer
);

CREATE TABLE current.dmphong (
    maphong         varchar PRIMARY KEY,
    tenphong        varchar,
    madv            varchar,
    succhuant       numeric,
    noingoai        numeric,
    dichvu          numeric,
    capcuu          numeric,
    sophong         numeric,
    loaphat         numeric,
    thannhantao     numeric,
    xoa             numeric,
    makv            varchar,
    sophutthuchien  integer
);

CREATE TABLE current.psphanluong (
    maphong          varchar,
    ngaylamviec      date,
    thoigianbatdau   timestamp,
    thoigianketthuc  timestamp,
    trangthai        numeric
);

CREATE TABLE current.dmmaytinh (
    tenmay     varchar PRIMARY KEY,
    diengiai   varchar,
    madv       varchar,
    trangthai  numeric
);

CREATE TABLE current.cauhinhmay (
    tenmay    varchar,
    tenmayw   varchar,
    module    varchar,
    phienban  varchar
);

CREATE TABLE current.dmnhomnd (
    manhom    integer PRIMARY KEY,
    tennhom   varchar,
    diengiai  varchar,
    admin     boolean,
    hrm       integer
);

CREATE TABLE current.psndnhom (
    taikhoan  varchar,
    manhom    integer
);

CREATE TABLE current.chucnang (
    chucnang  varchar PRIMARY KEY,
    diengiai  varchar
);

CREATE TABLE current.psquyennhom (
    manhom       integer,
    chucnang     varchar,
    xem          boolean,
    nhap         boolean,
    xuat         boolean,
    xoa          boolean,
    chinh        boolean,
    admin        boolean,
    fullcontrol  boolean
);

CREATE TABLE current.dmtinh (
    matinh        varchar PRIMARY KEY,
    tentinh       varchar,
    ma_lienthong  varchar
);

CREATE TABLE current.dmhuyen (
    mahuyen       varchar PRIMARY KEY,
    tenhuyen      varchar,
    matinh        varchar,
    ma_lienthong  varchar
);

CREATE TABLE current.dmxa (
    maxa          varchar PRIMARY KEY,
    tenxa         varchar,
    viettat       varchar,
    mahuyen       varchar,
    ma_medisoft   varchar,
    ma_lienthong  varchar
);

CREATE TABLE current.dmsoyt (
    masyt      varchar PRIMARY KEY,
    tensyt     varchar,
    diachi     varchar,
    dienthoai  varchar,
    fax        varchar,
    email      varchar,
    website    varchar
);

CREATE TABLE current.dmloaibv (
    maloai   varchar PRIMARY KEY,
    tenloai  varchar
);

CREATE TABLE current.dmbenhvien (
    mabv        varchar PRIMARY KEY,
    tenbv       varchar,
    diachi      varchar,
    dienthoai   varchar,
    email       varchar,
    website     varchar,
    masyt       varchar,
    maloai      varchar,
    matinh      varchar,
    hang        varchar,
    fax         varchar,
    bhyt        numeric,
    chuyenvien  numeric,
    tuyencmkt   numeric,
    cskcb       numeric,
    cungtuyen   numeric,
    mahuyen     varchar,
    xoa         numeric
);

CREATE TABLE current.dmbenhnhan (
    mabn      varchar PRIMARY KEY,
    holot     varchar,
    ten       varchar,
    gioitinh  numeric,
    diachi    varchar,
    ngaysinh  date
);

CREATE TABLE current.dmthebhyt (
    mabn    varchar,
    mathe   varchar,
    ngaybd  date,
    ngaykt  date,
    mabvdk  varchar REFERENCES current.dmbenhvien (mabv),
    macc    varchar,
    khoa    numeric,
    themoi  numeric
);

CREATE TABLE current.dmcongviecphauthuat (
    macongviec   varchar PRIMARY KEY,
    diengiai     varchar,
    tencongviec  varchar
);

CREATE TABLE current.dmkhocls (
    kho       varchar PRIMARY KEY,
    diengiai  varchar
);

CREATE TABLE current.dmloaicls (
    maloai               varchar PRIMARY KEY,
    tenloai              varchar,
    kho                  varchar,
    ma_nhom_cv2348       varchar,
    sophutthuchienylenh  numeric,
    sophuttraketqua      numeric
);

CREATE TABLE current.mahoack917 (
    mack   varchar PRIMARY KEY,
    tenck  varchar,
    kho    varchar
);

CREATE TABLE current.dmplbenh (
    mapl    varchar PRIMARY KEY,
    tenpl   varchar,
    mack    varchar,
    sudung  numeric
);

CREATE TABLE current.dmcls (
    macls     varchar PRIMARY KEY,
    tencls    varchar,
    stt       numeric,
    maloai    varchar,
    macha     varchar,
    sudung    numeric,
    giabh     numeric,
    giadan    numeric,
    giabh03   numeric,
    giadan03  numeric,
    giabh07   numeric,
    giadan07  numeric
);

CREATE TABLE current.dmbo (
    mabo   varchar PRIMARY KEY,
    tenbo  varchar
);

CREATE TABLE current.bocls (
    mabo     varchar,
    macls    varchar,
    thutu    numeric,
    soluong  numeric
);

CREATE TABLE current.dmketqua (
    makq         varchar PRIMARY KEY,
    tenkq        varchar,
    tinhtrang    numeric,
    ma_medisoft  varchar
);

CREATE TABLE current.dmphanicd (
    maphan   varchar PRIMARY KEY,
    tenphan  varchar
);

CREATE TABLE current.dmnhomicd (
    manhom   varchar PRIMARY KEY,
    tennhom  varchar,
    maphan   varchar
);

CREATE TABLE current.dmicd (
    maicd     varchar PRIMARY KEY,
    tenviet   varchar,
    tenanh    varchar,
    tenrieng  varchar,
    manhom    varchar,
    mapl      varchar,
    ma15      numeric,
    xoa       numeric
);

CREATE TABLE current.icdchuyenkhoa (
    maicd     varchar REFERENCES current.dmicd (maicd),
    tenviet   varchar,
    tenanh    varchar,
    tenrieng  varchar,
    madv      varchar,
    maphong   varchar,
    mapl      varchar
);

CREATE TABLE current.icdbacsi (
    maicd     varchar,
    tenviet   varchar,
    tenanh    varchar,
    tenrieng  varchar,
    manv      varchar,
    mapl      varchar,
    stt       numeric
);

CREATE TABLE current.dmdoituong (
    madt            varchar PRIMARY KEY,
    tendt           varchar,
    tienck          numeric,
    tienckdv        numeric,
    tienskb         numeric,
    cothe           numeric,
    bhyt            numeric,
    ma_medisoft     varchar,
    macls           varchar,
    kttck           numeric,
    ktdongchitra01  numeric,
    sdnguonkhac     numeric,
    xoa             numeric
);

CREATE TABLE current.dmdoituongkhocp (
    khocp   varchar,
    madt    varchar,
    noitru  numeric
);

CREATE TABLE current.dmchucai (
    macc              varchar,
    tencc             varchar,
    madt              varchar REFERENCES current.dmdoituong (madt),
    ptthu             numeric,
    tienthu           numeric,
    moi               numeric,
    maql              varchar,
    uutien            numeric,
    vanchuyen         numeric,
    pthotro           numeric,
    sotltt_ktc        numeric,
    macdinh           numeric,
    songay            numeric,
    ptngansach        numeric,
    thatthuchenhlech  numeric,
    ngaygiahan        date
);

CREATE TABLE current.thangkt (
    thangkt    varchar,
    namkt      varchar,
    thang      varchar,
    ngaybd     date,
    ngaykt     date,
    ngaygiobd  timestamp,
    ngaygiokt  timestamp,
    dakhoa     boolean,
    ketchuyen  boolean,
    ghichu     varchar
);

CREATE TABLE current.ngaylv (
    ngay    date,
    dakhoa  boolean,
    thang   varchar
);

CREATE TABLE current.pshdxn (
    ngayhd   timestamp,
    thangkt  varchar,
    namkt    varchar,
    xoa      numeric
);

-- Record counters: opening a month only clears them.
CREATE TABLE current.sokb ();
CREATE TABLE current.sobn ();
CREATE TABLE current.soba ();
CREATE TABLE current.sobangoai ();
CREATE TABLE current.soluutru ();
CREATE TABLE current.soluutrungoai ();
CREATE TABLE current.socv ();
CREATE TABLE current.socs ();

CREATE TABLE current.thuchi (
    mabn        varchar,
    makb        varchar,
    soct        varchar,
    ngayct      timestamp,
    lydo        varchar,
    nguoigiao   varchar,
    thucthu     numeric,
    dain        numeric,
    sobl        varchar,
    quyen       varchar,
    khct        varchar,
    loai        varchar,
    thangkt     varchar,
    namkt       varchar,
    khct_hddt   varchar,
    quyen_hddt  varchar,
    sobl_hddt   varchar,
    xoa         numeric
);

CREATE TABLE current.dmloaixn (
    loaixn    varchar PRIMARY KEY,
    diengiai  varchar
);

CREATE TABLE current.chungtu (
    madv       varchar,
    makh       varchar,
    sohd       varchar,
    ngayhd     timestamp,
    thanhtien  numeric,
    taikhoan   varchar,
    loaixn     varchar,
    mabn       varchar,
    khochan    varchar,
    khole      varchar,
    thangkt    varchar,
    namkt      varchar,
    noitru     numeric,
    toatutruc  numeric,
    nhanct     numeric,
    dain       numeric,
    xoa        numeric
);

CREATE TABLE current.khambenh (
    mabn  varchar,
    makb  varchar,
    dain  numeric,
    xoa   numeric
);

CREATE TABLE current.psdangky (
    mabn     varchar,
    makb     varchar,
    tuoi     numeric,
    dvttuoi  numeric,
    xoa      numeric
);

CREATE TABLE current.chidinhcls (
    mabn    varchar,
    makb    varchar,
    noitru  numeric,
    dain    numeric,
    xoa     numeric
);
