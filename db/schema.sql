-- Tables and views of the sales and stock program, for MariaDB (stand-in for SQL Server).

CREATE TABLE CauHinh (
    ID INT NOT NULL PRIMARY KEY,
    ThamSo VARCHAR(100),
    GiaTri VARCHAR(100),
    Hidden BOOLEAN NOT NULL DEFAULT 0
);

CREATE TABLE DVT (
    MaDVT VARCHAR(20) NOT NULL PRIMARY KEY,
    TenDVT VARCHAR(100)
);

CREATE TABLE DVTHoanDoi (
    Id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    MaDVT_GOC VARCHAR(20),
    MaDVT_HOANDOI VARCHAR(20),
    HeSo INT NOT NULL DEFAULT 1
);

CREATE TABLE LoaiHang (
    LoaiHang INT NOT NULL PRIMARY KEY,
    STT INT,
    MoTaLoaiHang VARCHAR(200)
);

CREATE TABLE LoaiKhachHang (
    LoaiKhachHang INT NOT NULL PRIMARY KEY,
    STT INT,
    MoTaLoaiKhachHang VARCHAR(200)
);

CREATE TABLE HangHoa (
    MaHangHoa VARCHAR(20) NOT NULL PRIMARY KEY,
    TenHangHoa VARCHAR(200),
    MaDVT VARCHAR(20),
    LoaiHang INT,
    MoTaHangHoa VARCHAR(500),
    QuyDoiRaKg DOUBLE NOT NULL DEFAULT 0,
    ViTriRec INT NOT NULL DEFAULT 0
);

CREATE TABLE KhachHang (
    MaKhachHang VARCHAR(20) NOT NULL PRIMARY KEY,
    TenKhachHang VARCHAR(200),
    DiaChi VARCHAR(300),
    DienThoai VARCHAR(50),
    LoaiKhachHang INT,
    NoDauKy DOUBLE NOT NULL DEFAULT 0,
    Hidden BOOLEAN NOT NULL DEFAULT 0
);

CREATE TABLE DonGiaKhachHang (
    ID_DonGiaKhachHang INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    MaHangHoa VARCHAR(20),
    DonGiaBanLe INT NOT NULL DEFAULT 0,
    DonGiaBanSi INT NOT NULL DEFAULT 0,
    Hidden BOOLEAN NOT NULL DEFAULT 0
);

CREATE TABLE HangHoa_DauKy (
    ID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    MaHangHoa VARCHAR(20),
    Nam INT,
    TonDauKy DOUBLE NOT NULL DEFAULT 0,
    Hidden BOOLEAN NOT NULL DEFAULT 0
);

CREATE TABLE KhachHang_DauKy (
    ID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    MaKhachHang VARCHAR(20),
    Nam INT,
    SoDuDauKy INT NOT NULL DEFAULT 0,
    Hidden BOOLEAN NOT NULL DEFAULT 0
);

CREATE TABLE KhachHang_TraNo (
    ID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    NgayTra DATETIME,
    MaKhachHang VARCHAR(20),
    SoTienTra INT NOT NULL DEFAULT 0,
    GhiChu VARCHAR(500),
    Hidden BOOLEAN NOT NULL DEFAULT 0
);

CREATE TABLE NhapHang (
    ID_NhapHang INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    MaNhapHang VARCHAR(20),
    NgayNhap DATETIME,
    GhiChu VARCHAR(500)
);

CREATE TABLE NhapHangChiTiet (
    ID_NhapHangCT INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    ID_NhapHang INT,
    MaHangHoa VARCHAR(20),
    SoLuong DOUBLE NOT NULL DEFAULT 0,
    DonGia INT NOT NULL DEFAULT 0,
    MaDVT VARCHAR(20)
);

CREATE TABLE NhapHangChiTiet_PhanChia (
    ID_NHPC INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    ID_NhapHangCT INT,
    SoThuTu INT,
    TrongLuong DOUBLE NOT NULL DEFAULT 0,
    ID_XuatHang INT NOT NULL DEFAULT -1
);

CREATE TABLE XuatHang (
    ID_XuatHang INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    MaXuatHang VARCHAR(20),
    NgayXuat DATETIME,
    MaKhachHang VARCHAR(20),
    TenKhachHang VARCHAR(200),
    CoHoaDonDo BOOLEAN NOT NULL DEFAULT 0,
    NguoiNhanTien VARCHAR(200),
    ThanhToan INT NOT NULL DEFAULT 0,
    PhiVanChuyen INT NOT NULL DEFAULT 0
);

CREATE TABLE XuatHangChiTiet (
    ID_XuatHang_CT INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    ID_XuatHang INT,
    MaHangHoa VARCHAR(20),
    SoLuong DOUBLE NOT NULL DEFAULT 0,
    DonGia INT NOT NULL DEFAULT 0,
    MaDVT VARCHAR(20),
    HangTraLai BOOLEAN NOT NULL DEFAULT 0
);

-- Receipt lines with the receipt's date (read by Controller_TonKho).
CREATE VIEW v_NhapHangChiTiet_Has_NgayNhap AS
    SELECT c.*, n.NgayNhap FROM NhapHangChiTiet c JOIN NhapHang n ON n.ID_NhapHang = c.ID_NhapHang;

-- Sales lines with the slip's date (read by Controller_TonKho).
CREATE VIEW v_XuatHangChiTiet_Has_NgayXuat AS
    SELECT c.*, x.NgayXuat FROM XuatHangChiTiet c JOIN XuatHang x ON x.ID_XuatHang = c.ID_XuatHang;
